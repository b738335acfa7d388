/// <summary>
/// 指定数据记录的多语言形式 。
/// </summary>
public enum Multilingual
{
    /// <summary>
    /// 本地资源: 数据保存于本地化资源文件中.
    /// </summary>
    Local = 0,

    /// <summary>
    /// 全局资源: 数据保存于全局资源定义文件GlobalResource中.
    /// </summary>
    Global = 1,

    /// <summary>
    /// 数据库资源: 数据保存于数据库中, 包含记录中Localized Properties 和 Localized Language两个字段,
    /// 结合ILocalizedEntity接口实现获取对应语言的属性(GetLocalizedString());            
    /// </summary>
    Database = 2
}

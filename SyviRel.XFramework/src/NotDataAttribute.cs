/*
 * Marker attribute for properties or fields. EntityHelper's Save skips properties that carry it
 * when building parameters.
 */
using System;

namespace SyviRel.XFramework
{
    /// <summary>
    /// 指示非数据属性特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class NotDataAttribute : Attribute
    {
        public NotDataAttribute()
        {

        }
    }
}

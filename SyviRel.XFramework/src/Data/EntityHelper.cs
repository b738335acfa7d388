/*
 * Maps an entity type T to stored procedures and tables by reflection. The names come from T's
 * public static fields TableName and IdName, and commands run through the DataProvider.Instance()
 * singleton. Save, Delete and the id and criteria selects call procedures named TableName plus
 * "_Save", "_Delete" or "_Select". Save builds its input parameters from T's public properties,
 * skipping NotData-marked ones and those holding a MagicValue sentinel. Results are mapped back by
 * matching column names to property names. T needs a public parameterless constructor.
 */
using System;
using System.Data;
using System.Reflection;
using System.Collections.Generic;

namespace SyviRel.XFramework.Data
{
    /// <summary>
    /// EntityHelper 实体帮助类
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    public class EntityHelper<T>
    {
        /// <summary>
        /// 保存实体
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns></returns>
        public static T Save(T entity)
        {
            string tableName = GetTableName();
            // For a TableName of "Product" this resolves to the procedure "Product_Save".
            string spName = tableName + "_Save";
            CriteriaCollection parameters = new CriteriaCollection();
            // The output parameter is added before the properties so the procedure can hand back
            // the entity's id, which is read after execution.
            Criteria parameter = new Criteria("@ReturnValue", DbType.Int32, 10, ParameterDirection.Output);
            parameters.Add(parameter);
            FillSaveParameters(parameters, entity);
            DataProvider.Instance().ExecuteNonQuery(spName, parameters);

            // The returned id is written into the property named by IdName on the same instance,
            // which is then returned. The property must accept the value's runtime type, or
            // SetValue throws.
            object id = parameters["@ReturnValue"].Value;
            entity.GetType().GetProperty(GetIdName()).SetValue(entity, id, null);
            return entity;
        }

        /// <summary>
        /// 删除实体
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>操作是否成功</returns>
        public static bool Delete(int id)
        {
            string tableName = GetTableName();
            string spName = tableName + "_Delete";
            string idName = GetIdName();
            CriteriaCollection parameters = new CriteriaCollection();
            // With IdName "Id" the single parameter is "@Id".
            parameters.Add("@" + idName, id);
            int returnValue = DataProvider.Instance().ExecuteNonQuery(spName, parameters);
            // Returns true only if the provider reports at least one affected row; zero or a
            // negative count gives false.
            return returnValue > 0;
        }

        /// <summary>
        /// 是否存在实体
        /// </summary>
        /// <param name="id">Id</param>
        public static bool IsExist(int id)
        {
            // Runs the full select and builds the entity just to test for a row.
            return SelectById(id) != null;
        }

        /// <summary>
        /// 根据Id查询实体
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>如果不存在，返回null</returns>
        public static T Select(int id)
        {
            return SelectById(id);
        }

        /// <summary>
        /// 根据Id查询实体
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>如果不存在，返回null</returns>
        public static T SelectById(int id)
        {
            string tableName = GetTableName();
            string spName = tableName + "_Select";
            string idName = GetIdName();
            // Stays at default(T), which is null for reference types, when the procedure returns
            // no row.
            T entity = default(T);
            CriteriaCollection parameters = new CriteriaCollection();
            parameters.Add("@" + idName, id);
            System.Data.IDataReader dataReader = DataProvider.Instance().ExecuteReader(spName, parameters);
            try
            {
                // Only the first row is mapped; any further rows are ignored.
                if (dataReader.Read())
                    entity = DataReaderToEntity(dataReader);
            }
            finally
            {
                // The reader is closed even if mapping throws.
                dataReader.Close();
            }
            return entity;
        }

        /// <summary>
        /// 从查询条件中获取DataSet
        /// </summary>
        /// <param name="parameters">查询条件</param>
        /// <returns></returns>
        public static System.Data.DataSet SelectDataSet(CriteriaCollection parameters)
        {
            string tableName = GetTableName();
            // The same _Select procedure serves both the id lookup and criteria queries, so it
            // receives either the id parameter or the caller's criteria.
            string spName = tableName + "_Select";
            return SelectDataSet(spName, parameters);
        }

        /// <summary>
        /// 从查询条件中获取DataSet
        /// </summary>
        /// <param name="parameters">查询条件</param>
        /// <param name="spName">存储过程名</param>
        /// <returns></returns>
        public static System.Data.DataSet SelectDataSet(string spName, CriteriaCollection parameters)
        {
            // The @TotalRecord output parameter is added only when the caller has not supplied
            // one. It goes into the caller's own collection, so its value can be read from it
            // after the call.
            if (null == parameters["@TotalRecord"])
                parameters.Add(new Criteria("@TotalRecord", DbType.Int32, 10, ParameterDirection.Output));
            return DataProvider.Instance().ExecuteDataSet(spName, parameters);
        }

        /// <summary>
        /// 从查询条件中获取DataTable
        /// </summary>
        /// <param name="parameters">参数</param>
        /// <returns>DataTable</returns>
        public static System.Data.DataTable SelectDataTable(CriteriaCollection parameters)
        {
            string tableName = GetTableName();
            string spName = tableName + "_Select";
            return SelectDataTable(spName, parameters);
        }

        /// <summary>
        /// 从查询条件中获取DataTable
        /// </summary>
        /// <param name="parameters">参数</param>
        /// <returns>DataTable</returns>
        public static System.Data.DataTable SelectDataTable(string spName, CriteriaCollection parameters)
        {
            // Same @TotalRecord rule as SelectDataSet.
            if (null == parameters["@TotalRecord"])
                parameters.Add(new Criteria("@TotalRecord", DbType.Int32, 10, ParameterDirection.Output));
            return DataProvider.Instance().ExecuteDataTable(spName, parameters);
        }

        /// <summary>
        /// 从查询条件中获取IDataReader
        /// </summary>
        /// <param name="parameters">查询条件</param>
        /// <returns></returns>
        public static System.Data.IDataReader SelectDataReader(CriteriaCollection parameters)
        {
            string tableName = GetTableName();
            string spName = tableName + "_Select";
            return SelectDataReader(spName, parameters);
        }

        /// <summary>
        /// 从查询条件中获取IDataReader
        /// </summary>
        /// <param name="parameters">查询条件</param>
        /// <returns></returns>
        public static System.Data.IDataReader SelectDataReader(string spName, CriteriaCollection parameters)
        {
            // Same @TotalRecord rule as SelectDataSet.
            if (null == parameters["@TotalRecord"])
                parameters.Add(new Criteria("@TotalRecord", DbType.Int32, 10, ParameterDirection.Output));
            // The reader is returned open, so the caller must close it.
            return DataProvider.Instance().ExecuteReader(spName, parameters);
        }

        /// <summary>
        /// 查询实体列表
        /// </summary>
        /// <param name="parameters">查询条件</param>
        /// <returns>List</returns>
        public static List<T> Select(CriteriaCollection parameters)
        {
            string tableName = GetTableName();
            string spName = tableName + "_Select";
            return Select(spName, parameters);
        }

        /// <summary>
        /// 查询实体列表
        /// </summary>
        /// <param name="parameters">查询条件</param>
        /// <param name="spName">存储过程名</param>
        /// <returns>List</returns>
        public static List<T> Select(string spName, CriteriaCollection parameters)
        {
            // Same @TotalRecord rule as SelectDataSet; the caller can read the output value from
            // the collection afterwards.
            if (null == parameters["@TotalRecord"])
                parameters.Add(new Criteria("@TotalRecord", DbType.Int32, 10, ParameterDirection.Output));
            List<T> list = new List<T>();
            System.Data.IDataReader dataReader = DataProvider.Instance().ExecuteReader(spName, parameters);
            try
            {
                while (dataReader.Read())
                {
                    // Each row becomes a new entity mapped by column name; an empty result gives
                    // an empty list.
                    list.Add(DataReaderToEntity(dataReader));
                }
            }
            finally
            {
                // The reader is closed even if mapping a row throws.
                dataReader.Close();
            }
            return list;
        }

        /// <summary>
        /// 把DataSet内容转成List格式
        /// </summary>
        /// <param name="ds">DataSet</param>
        /// <returns>List</returns>
        public static List<T> DataSetToEntityList(DataSet ds)
        {
            List<T> list = new List<T>();
            // Only the first table of the DataSet is read; any other tables are ignored.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                list.Add(DataRowToEntity(dr));
            }
            return list;
        }

        /// <summary>
        /// 把DataTable内容转成List格式
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <returns>List</returns>
        public static List<T> DataTableToEntityList(DataTable dt)
        {
            List<T> list = new List<T>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(DataRowToEntity(dr));
            }
            return list;
        }

        /// <summary>
        /// 把DataRow内容转成对象格式
        /// </summary>
        /// <param name="dataRow">DataRow</param>
        /// <returns>对象</returns>
        public static T DataRowToEntity(DataRow dataRow)
        {
            // Requires a public parameterless constructor on T.
            T entity = (T) Activator.CreateInstance(typeof(T));
            PropertyInfo[] properties = entity.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                // Properties with no matching column keep their constructor values.
                if (!dataRow.Table.Columns.Contains(property.Name))
                    continue;
                // DBNull columns are skipped. Other values are assigned as stored in the row, so
                // the column type must fit the property type.
                if (dataRow[property.Name] != null && dataRow[property.Name] != DBNull.Value)
                    property.SetValue(entity, dataRow[property.Name], null);
            }
            return entity;
        }

        /// <summary>
        /// 从IDataRecord中得到对象
        /// </summary>
        /// <param name="dataRecord">IDataRecord</param>
        /// <returns>得到的对象</returns>
        public static T DataReaderToEntity(IDataRecord dataRecord)
        {
            T entity = (T) Activator.CreateInstance(typeof(T));
            PropertyInfo[] properties = entity.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                int index = 0;
                try
                {
                    // Any exception from GetOrdinal, such as for a missing column, is treated as
                    // no column by the catch below.
                    index = dataRecord.GetOrdinal(property.Name);
                } 
                catch
                {
                    index = -1;
                }

                // Sets only properties whose column exists and is not DBNull.
                if (index >= 0 && !dataRecord.IsDBNull(index))
                    property.SetValue(entity, dataRecord.GetValue(index), null);
            }
            return entity;
        }

        /// <summary>
        /// 取得名称列表
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetNameValueList()
        {
            // Defaults to the columns "Id" and "Name".
            return GetNameValueList("Id", "Name");
        }

        /// <summary>
        /// 取得名称列表
        /// </summary>
        /// <param name="idName">Id列的名称</param>
        /// <param name="textName">Text列的名称</param>
        /// <returns>名称列表</returns>
        public static Dictionary<string, string> GetNameValueList(string idName, string textName)
        {
            string tableName = GetTableName();
            // For TableName "Product" this builds "select Id, Name from Product order by Name".
            // The column and table names are inserted as raw text.
            string sql = String.Format("select {0}, {1} from {2} order by {1}", idName, textName, tableName);
            DataTable dt = DataProvider.Instance().ExecuteDataSet(sql).Tables[0];
            // ConvertTableToDictionary keys each entry by the second column and stores the first
            // as its value, so the result maps Name to Id. A duplicate name makes Dictionary.Add
            // throw.
            return DataProvider.ConvertTableToDictionary(dt);
        }

        /// <summary>
        /// 取得名称列表
        /// </summary>
        /// <param name="searchCondition">查询条件</param>
        /// <returns></returns>
        public static Dictionary<string, string> GetNameValueList(string searchCondition)
        {
            // Uses the same default "Id" and "Name" columns and filters by the given condition.
            return GetNameValueList("Id", "Name", searchCondition);
        }

        public static Dictionary<string, string> GetNameValueList(string idName, string textName, string searchCondition)
        {
            string tableName = GetTableName();
            // The condition goes verbatim after "where". For example, "Status = 1" gives "select
            // Id, Name from Product where Status = 1 order by Name".
            string sql = string.Format("select {0}, {1} from {2} where {3} order by {1}", idName, textName, tableName, searchCondition);
            DataTable dt = DataProvider.Instance().ExecuteDataSet(sql).Tables[0];
            return DataProvider.ConvertTableToDictionary(dt);
        }

        private static string GetConnectString()
        {
            // Reads the connection string from the configuration file through Config on each call.
            return Config.GetConnectionString();
        }

        private static string GetTableName()
        {
            // GetValue(null) only works for a static field. If T has no public TableName field,
            // GetField returns null and this line throws.
            return typeof(T).GetField("TableName").GetValue(null).ToString();
        }

        private static string GetIdName()
        {
            // Same rule as GetTableName, for the public static IdName field.
            return typeof(T).GetField("IdName").GetValue(null).ToString();
        }

        private static void FillSaveParameters(CriteriaCollection parameters, T entity)
        {
            PropertyInfo[] properties = entity.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                // Properties marked with NotData never become parameters.
                if (IsNotDataAttribute(property))
                    continue;

                // Properties holding a sentinel are left out entirely, so the procedure receives
                // no parameter for them.
                if (IsPropertyNull(entity, property))
                    continue;

                // Each remaining property becomes an input parameter named after it, for example
                // Price becomes "@Price".
                parameters.Add("@" + property.Name, property.GetValue(entity, null));
            }
        }

        private static bool IsNotDataAttribute(PropertyInfo propertyInfo)
        {
            return Attribute.IsDefined(propertyInfo, typeof(NotDataAttribute));
        }

        private static bool IsPropertyNull(T entity, PropertyInfo property)
        {
            bool bRet = false;

            string typeName = property.PropertyType.ToString();
            // Matches on the full type name, so nullable, boolean, long and all other types never
            // count as empty and are always sent.
            switch (typeName)
            {
                case "System.String":
                    // A null string, or one that is empty or only whitespace, counts as empty.
                    if (null == property.GetValue(entity, null) || string.Empty == property.GetValue(entity, null).ToString().Trim())
                        bRet = true;
                    break;
                case "System.Int32":
                    // A property named "id" in any letter case uses the sentinel -1, so a new
                    // entity with Id -1 sends no @Id. Any other int uses Int32.MinValue instead.
                    if (property.Name.ToLower() == "id")
                    {
                        if ((Int32) property.GetValue(entity, null) == MagicValue.IdNull)
                            bRet = true;

                    } else {
                        if ((Int32) property.GetValue(entity, null) == MagicValue.Int32Null)
                            bRet = true;
                    }
                    break;
                case "System.DateTime":
                    // DateTime.MinValue counts as empty.
                    if ((DateTime) property.GetValue(entity, null) == MagicValue.DateTimeNull)
                        bRet = true;
                    break;
                case "System.Double":
                    // Compared exactly against MagicValue.DoubleNull; any other value is sent.
                    if ((Double) property.GetValue(entity, null) == MagicValue.DoubleNull)
                        bRet = true;
                    break;
                case "System.Decimal":
                    // Decimal.MinValue counts as empty.
                    if ((Decimal)property.GetValue(entity, null) == MagicValue.DecimalNull)
                        bRet = true;
                    break;
                case "System.Single":
                    // Compared exactly against MagicValue.FloatNull; any other value is sent.
                    if ((Single) property.GetValue(entity, null) == MagicValue.FloatNull)
                        bRet = true;
                    break;
            }
            return bRet;
        }
    }
}

using System.Data;
using System.Collections.Generic;
using System.Reflection;

namespace SyviRel.XFramework.Data
{
    public abstract class DataProvider
    {
        private static DataProvider _provider = null;
        private static bool _isCreated = false;
        private static readonly object _lock = new object();

        protected DataProvider()
        {

        }

        public static DataProvider Instance()
        {
            lock (_lock)
            {
                if (false == _isCreated)
                {
                    _provider = CreateProvider();
                    _isCreated = true;
                }
            }
            return _provider;
        }

        /// <summary>
        /// 执行Sql语句，并返回受到命令影响的行数
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>受影响行数</returns>
        public int ExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(System.Data.CommandType.Text, sql, null);
        }

        /// <summary>
        /// 执行存储过程，并返回受到命令影响的行数
        /// </summary>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string spName, CriteriaCollection parameters)
        {
            return ExecuteNonQuery(System.Data.CommandType.StoredProcedure, spName, parameters);
        }

        /// <summary>
        /// 执行一个指定命令类型的命令，并返回受到命令影响的行数
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">命令名或者SQL语句</param>
        /// <returns>受到影响的行数</returns>
        public int ExecuteNonQuery(System.Data.CommandType commandType, string commandText)
        {
            return ExecuteNonQuery(commandType, commandText, null);
        }

        /// <summary>
        /// 执行一个指定命令类型的命令，并返回受到命令影响的行数
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">命令名或者SQL语句</param>
        /// <param name="parameters">参数列表</param>
        /// <returns>受到影响的行数</returns>
        public abstract int ExecuteNonQuery(System.Data.CommandType commandType, string commandText, CriteriaCollection parameters);

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>DataSet</returns>
        public System.Data.DataSet ExecuteDataSet(string sql)
        {
            return ExecuteDataSet(System.Data.CommandType.Text, sql, null);
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">参数</param>
        /// <returns>DataSet</returns>
        public System.Data.DataSet ExecuteDataSet(string spName, CriteriaCollection parameters)
        {
            return ExecuteDataSet(System.Data.CommandType.StoredProcedure, spName, parameters);
        }

        /// <summary>
        /// 执行一个指定命令类型的命令
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">命令名或者SQL语句</param>
        /// <returns>DataSet</returns>
        public System.Data.DataSet ExecuteDataSet(System.Data.CommandType commandType, string commandText)
        {
            return ExecuteDataSet(commandType, commandText, null);
        }

        /// <summary>
        /// 执行一个指定命令类型的命令
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">命令名或者SQL语句</param>
        /// <param name="parameters">参数列表</param>
        /// <returns>DataSet</returns>
        public abstract DataSet ExecuteDataSet(System.Data.CommandType commandType, string commandText, CriteriaCollection parameters);

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>DataTable</returns>
        public System.Data.DataTable ExecuteDataTable(string sql)
        {
            return ExecuteDataTable(System.Data.CommandType.Text, sql, null);
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">参数</param>
        /// <returns>DataTable</returns>
        public System.Data.DataTable ExecuteDataTable(string spName, CriteriaCollection parameters)
        {
            return ExecuteDataTable(System.Data.CommandType.StoredProcedure, spName, parameters);
        }

        /// <summary>
        /// 执行一个指定命令类型的命令
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">命令名或者SQL语句</param>
        /// <returns>DataTable</returns>
        public System.Data.DataTable ExecuteDataTable(System.Data.CommandType commandType, string commandText)
        {
            return ExecuteDataTable(commandType, commandText, null);
        }

        /// <summary>
        /// 执行一个指定命令类型的命令
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">命令名或者SQL语句</param>
        /// <param name="parameters">参数列表</param>
        /// <returns>DataTable</returns>
        public abstract DataTable ExecuteDataTable(System.Data.CommandType commandType, string commandText, CriteriaCollection parameters);

        /// <summary>
        /// 执行SQL语句，并返回结果集中第一行第一列的信息
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>object</returns>
        public object ExecuteScalar(string sql)
        {
            return ExecuteScalar(System.Data.CommandType.Text, sql, null);
        }

        /// <summary>
        /// 执行存储过程，并返回结果集中第一行第一列的信息
        /// </summary>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">参数</param>
        /// <returns>object</returns>
        public object ExecuteScalar(string spName, CriteriaCollection parameters)
        {
            return ExecuteScalar(System.Data.CommandType.StoredProcedure, spName, parameters);
        }

        /// <summary>
        /// 执行一个指定命令类型的命令，并返回结果集中第一行第一列的信息
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">命令名或者SQL语句</param>
        /// <returns>object</returns>
        public object ExecuteScalar(System.Data.CommandType commandType, string commandText)
        {
            return ExecuteScalar(commandType, commandText, null);
        }

        /// <summary>
        /// 执行一个指定命令类型的命令，并返回结果集中第一行第一列的信息
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">命令名或者SQL语句</param>
        /// <param name="parameters">参数列表</param>
        /// <returns>object</returns>
        public abstract object ExecuteScalar(System.Data.CommandType commandType, string commandText, CriteriaCollection parameters);

        /// <summary>
        /// 执行SQL单句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>IDataReader</returns>
        public System.Data.IDataReader ExecuteReader(string sql)
        {
            return ExecuteReader(System.Data.CommandType.Text, sql, null);
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="spName">存储过程名</param>
        /// <param name="parameters">参数</param>
        /// <returns>IDataReader</returns>
        public System.Data.IDataReader ExecuteReader(string spName, CriteriaCollection parameters)
        {
            return ExecuteReader(System.Data.CommandType.StoredProcedure, spName, parameters);
        }

        /// <summary>
        /// 执行一个指定命令类型的命令
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">命令名或者SQL语句</param>
        /// <returns>IDataReader</returns>
        public System.Data.IDataReader ExecuteReader(System.Data.CommandType commandType, string commandText)
        {
            return ExecuteReader(commandType, commandText, null);
        }

        /// <summary>
        /// 执行一个指定命令类型的命令
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">命令名或者SQL语句</param>
        /// <param name="parameters">参数列表</param>
        /// <returns>IDataReader</returns>
        public abstract IDataReader ExecuteReader(System.Data.CommandType commandType, string commandText, CriteriaCollection parameters);

        /// <summary>
        /// 将Table转化成字典对象
        /// </summary>
        /// <param name="dt">Table</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<string, string> ConvertTableToDictionary(DataTable dt)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach(DataRow dr in dt.Rows)
            {
                dictionary.Add(dr[1].ToString(), dr[0].ToString());
            }
            return dictionary;
        }

        /// <summary>
        /// 创建DataProvider
        /// </summary>
        /// <returns>DataProvider</returns>
        private static DataProvider CreateProvider()
        {    
             //通过配置文件读取本程序集
            Assembly thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string providerName = Config.GetDataProviderName();
            return (DataProvider) thisAssembly.CreateInstance(providerName);//动态创建   
        } 
    }
}

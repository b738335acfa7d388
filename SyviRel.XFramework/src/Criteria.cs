/*
 * Holds one command parameter: its name, value, database type, direction, size and an expression
 * string. The SQL provider turns each Criteria into a SqlParameter. For output criteria it writes
 * the returned value back into Value after the command runs, so the caller reads results from the
 * same object it passed in.
 */
using System.Data;

namespace SyviRel.XFramework
{
    public class Criteria
    {
        #region Members
        private string _parameterName;
        private object _value;
        private DbType _dbType;
        /// <summary>
        /// Direction starts as Input. Only the Direction setter or the four-argument constructor
        /// makes a criterion an output parameter.
        /// </summary>
        private ParameterDirection _direction = ParameterDirection.Input;
        /// <summary>
        /// Stays 0 unless set. The SQL provider passes it as the SqlParameter size for output
        /// criteria.
        /// </summary>
        private int _size;
        private string _expression;
        #endregion

        #region Properties
        public string ParameterName
        {
            get { return _parameterName; }
            set { _parameterName = value; }
        }

        /// <summary>
        /// For output criteria the provider overwrites this after execution, often with
        /// DBNull.Value when the command assigned nothing.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public DbType DbType
        {
            get { return _dbType; }
            set { _dbType = value; }
        }

        public ParameterDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }
        #endregion

        #region Constructors
        public Criteria() { }
        public Criteria(string parameterName, object value)
        {
            _parameterName = parameterName;
            _value = value;
        }
        /// <summary>
        /// Value stays null here. For output parameters the provider uses only the name, DbType and
        /// Size, which this and the next two constructors set.
        /// </summary>
        public Criteria(string parameterName, DbType dbType)
        {
            _parameterName = parameterName;
            _dbType = dbType;
        }
        public Criteria(string parameterName, DbType dbType, int size)
        {
            _parameterName = parameterName;
            _dbType = dbType;
            _size = size;
        }
        public Criteria(string parameterName, DbType dbType, int size, ParameterDirection direction)
        {
            _parameterName = parameterName;
            _dbType = dbType;
            _size = size;
            _direction = direction;
        }
        #endregion
    }
}

/*
 * Defines three entity types for the bulk stored-procedure tests, each extending the one before.
 * MyEntity has six plain virtual properties. MyEntity2 adds a five-element SqlParameter array
 * built from them. MyEntity3 marks five properties with CanDbInsert and adds a two-element array.
 */
using Microsoft.Data.SqlClient;
using PaddedwallDAL;
using System;
using System.Linq;

namespace TestHarness
{
    #region Non-SqlParameter
    public class MyEntity
    {
        public virtual string StringValue { get; set; }
        public virtual int IntValue { get; set; }
        public virtual double FloatValue { get; set; }
        public virtual bool BoolValue { get; set; }
        public virtual DateTime DateTimeValue { get; set; }
        public virtual string AnotherString { get; set; }
    }
    #endregion

    #region SqlParameter - both methods & properties

    public class MyEntity2 : MyEntity
    {
        /// <summary>
        /// Returns 5 SqlParameters built from the entity's values
        /// </summary>
        public SqlParameter[] SqlParameters
        {
            // Builds a new array from the current values on every read; AnotherString is not
            // included.
            get
            {
                return new SqlParameter[]
                {
                    new SqlParameter("@StringValue", StringValue),
                    new SqlParameter("@IntValue", IntValue),
                    new SqlParameter("@FloatValue", FloatValue),
                    new SqlParameter("@BoolValue", BoolValue),
                    new SqlParameter("@DateTimeValue", DateTimeValue),
                };
            }
        }
    }
    #endregion

    #region SqlParameter - both methods & properties

    public class MyEntity3 : MyEntity2
    {
        /// <summary>
        /// Overriding the auto-properties gives MyEntity3 its own storage; the inherited
        /// SqlParameters getter still reaches these values through virtual dispatch.
        /// </summary>
        [CanDbInsert]
        public override string StringValue { get; set; }
        [CanDbInsert]
        public override int IntValue { get; set; }
        [CanDbInsert]
        public override double FloatValue { get; set; }
        [CanDbInsert]
        public override bool BoolValue { get; set; }
        [CanDbInsert]
        public override DateTime DateTimeValue { get; set; }

        /// <summary>
        /// Exposes only two parameters, so a test can tell which array was used from the parameter
        /// count.
        /// </summary>
        public SqlParameter[] SqlParametersEntity3
        {
            get
            {
                return new SqlParameter[]
                {
                    new SqlParameter("@StringValue", StringValue),
                    new SqlParameter("@IntValue", IntValue),
                };
            }
        }
    }
    #endregion
}

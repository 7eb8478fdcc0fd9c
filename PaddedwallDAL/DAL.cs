using Microsoft.Data.SqlClient;
using ObjectExtensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace PaddedwallDAL
{
    /// <summary>
    /// Which of an entity's properties become parameters when they are chosen by type.
    /// </summary>
    public enum BulkInsertType
    {
        /// <summary>Every public instance property.</summary>
        ALL,
        /// <summary>Only the properties that carry [CanDbInsert].</summary>
        DBInsertAttribute,
        /// <summary>Only the properties with a public setter.</summary>
        HaveSetMethod
    }

    /// <summary>
    /// Whether an entity's SqlParameter[] property or the BulkInsertType decides its parameters.
    /// </summary>
    public enum ParamPrecedence
    {
        /// <summary>A SqlParameter[] property supplies the parameters where the entity has one.</summary>
        None,
        /// <summary>SqlParameter[] properties are ignored and the BulkInsertType decides.</summary>
        UseBulkType
    }

    /// <summary>
    /// Marks a property that BulkInsertType.DBInsertAttribute sends as a parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CanDbInsertAttribute : Attribute
    {
    }

    public class DAL
    {
        /// <summary>
        /// The SqlParameter[] property used when the named one does not exist.
        /// </summary>
        public const string DefaultParamProperty = "SqlParameters";

        private readonly string connectionString;

        /// <summary>
        /// When false, nothing goes to the database: each call writes what it would send instead.
        /// </summary>
        public bool CanReadWriteDB { get; set; } = true;

        /// <summary>
        /// Keeps the base64-encoded connection string. It is decoded only to open a connection.
        /// </summary>
        public DAL(string connStr)
        {
            connectionString = connStr;
        }

        /// <summary>
        /// Runs the stored procedure once for each entity. With precedence None the entity's
        /// SqlParameter[] property of the given name, else its SqlParameters property, supplies the
        /// parameters; otherwise they are built from the properties that bulkType chooses.
        /// </summary>
        public void ExecuteStoredProc<T>(IEnumerable<T> entities, string procName, BulkInsertType bulkType,
            ParamPrecedence precedence = ParamPrecedence.None, string paramProperty = DefaultParamProperty)
        {
            var arrayProperty = precedence == ParamPrecedence.None ? FindParamProperty(typeof(T), paramProperty) : null;
            var chosen = arrayProperty == null ? ChooseProperties(typeof(T), bulkType) : null;

            using var connection = CanReadWriteDB ? new SqlConnection(connectionString.Base64Decode()) : null;
            connection?.Open();
            foreach (var entity in entities)
            {
                var parameters = arrayProperty != null
                    ? (SqlParameter[])arrayProperty.GetValue(entity)
                    : chosen.Select(p => new SqlParameter("@" + p.Name, p.GetValue(entity) ?? DBNull.Value)).ToArray();
                if (connection == null)
                {
                    var list = string.Join(", ", parameters.Select(p => $"{p.ParameterName}={p.Value}"));
                    Global.WriteLine($"{procName} ({parameters.Length} params): {list}");
                    continue;
                }
                using var command = new SqlCommand(procName, connection) { CommandType = CommandType.StoredProcedure };
                command.Parameters.AddRange(parameters);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the SqlParameter[] property of the given name, else the SqlParameters one, else null.
        /// </summary>
        private static PropertyInfo FindParamProperty(Type type, string name)
        {
            var arrays = type.GetProperties().Where(p => p.PropertyType == typeof(SqlParameter[])).ToList();
            return arrays.FirstOrDefault(p => p.Name == name) ?? arrays.FirstOrDefault(p => p.Name == DefaultParamProperty);
        }

        /// <summary>
        /// Returns the public instance properties, other than SqlParameter[] ones, that bulkType chooses.
        /// </summary>
        private static List<PropertyInfo> ChooseProperties(Type type, BulkInsertType bulkType)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.PropertyType != typeof(SqlParameter[]))
                .Where(p => bulkType == BulkInsertType.ALL
                    || (bulkType == BulkInsertType.HaveSetMethod && p.GetSetMethod() != null)
                    || (bulkType == BulkInsertType.DBInsertAttribute && p.IsDefined(typeof(CanDbInsertAttribute))))
                .ToList();
        }
    }
}

/*
 * Builds a test business layer on top of the DAL base class and runs scripted bulk
 * stored-procedure calls against it, printing a banner before each call. BLLSingleton holds a BLL
 * that callers create through Init and then read through its property. Each TestEntity method
 * creates five in-memory entities of one type and passes the same list to ExecuteStoredProc
 * several times. Between calls it varies the BulkInsertType, the ParamPrecedence and, for the
 * third type, the name of the parameter-array property. The banner printed before each call states
 * how many parameters that call is expected to yield per object.
 */
using PaddedwallDAL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TestHarness
{
    /// <summary>
    /// Program and MyClass both reach this BLL through Singleton&lt;BLLSingleton&gt;.Instance.
    /// </summary>
    public sealed class BLLSingleton : Singleton<BLLSingleton>
    {
        /// <summary>
        /// Stays null until one of the Init overloads runs, so calling a method on it before then
        /// throws a NullReferenceException; calling Init again replaces the stored instance.
        /// </summary>
        public BLL BLL { get; private set; }
        /// <summary>
        /// Overload used by Program; it hands the whole connection-string object to the BLL
        /// constructor, which unwraps its ConnectionString.
        /// </summary>
        public void Init(PWConnectionString connStr)
        {
            BLL = new BLL(connStr);
        }
        /// <summary>
        /// Takes the raw connection string directly, skipping the PWConnectionString wrapper.
        /// </summary>
        public void Init(string connStr)
        {
            BLL = new BLL(connStr);
        }
    }

    /// <summary>
    /// Inherits ExecuteStoredProc and the CanReadWriteDB flag from DAL; everything added here is
    /// console test routines.
    /// </summary>
    public class BLL : DAL
    {
        public BLL(string connStr) : base(connStr) 
        { 
            // Assigned after the base constructor has finished, so this value wins over anything
            // DAL's constructor set for the flag.
            CanReadWriteDB = false; 
        }

        /// <summary>
        /// Chains to the string constructor, so both paths set CanReadWriteDB the same way; the
        /// string passed is the one Program prints as base64, and it reaches DAL unchanged.
        /// </summary>
        public BLL(PWConnectionString connStr):this(connStr.ConnectionString)
        { }

        public void MyMethod()
        { }

        /// <summary>
        /// Writes each argument on its own line through Global.WriteLine, in argument order;
        /// calling it with no arguments prints nothing.
        /// </summary>
        void WriteHeader(params string[] header)
        {
            foreach (var item in header)
                Global.WriteLine(item);
        }

        /// <summary>
        /// MyEntity has no parameter-array property and no CanDbInsert attributes, so these calls
        /// show how each BulkInsertType selects plain properties on its own.
        /// </summary>
        public void TestEntity1()
        {
            WriteHeader("=================================", $"public void {nameof(TestEntity1)}()");
            // Five records whose numeric values step from 1 to 5; BoolValue alternates true and
            // false, and DateTimeValue is that many years after the current time, so the dates
            // differ on every run.
            var data = new List<MyEntity>()
            {
                new MyEntity()
                {
                    AnotherString = "101B",
                    BoolValue = true,
                    DateTimeValue = DateTime.Now.AddYears(1),
                    FloatValue = 1,
                    IntValue = 1,
                    StringValue = "101"
                },
                new MyEntity()
                {
                    AnotherString = "102B",
                    BoolValue = false,
                    DateTimeValue = DateTime.Now.AddYears(2),
                    FloatValue = 2,
                    IntValue = 2,
                    StringValue = "102"
                },
                new MyEntity()
                {
                    AnotherString = "103B",
                    BoolValue = true,
                    DateTimeValue = DateTime.Now.AddYears(3),
                    FloatValue = 3,
                    IntValue = 3,
                    StringValue = "103"
                },
                new MyEntity()
                {
                    AnotherString = "104B",
                    BoolValue = false,
                    DateTimeValue = DateTime.Now.AddYears(4),
                    FloatValue = 4,
                    IntValue = 4,
                    StringValue = "104"
                },
                new MyEntity()
                {
                    AnotherString = "105B",
                    BoolValue = true,
                    DateTimeValue = DateTime.Now.AddYears(5),
                    FloatValue = 5,
                    IntValue = 5,
                    StringValue = "105"
                },
            };
            // The same list is reused for every call; per the banner, ALL turns all six properties
            // into parameters for each object.
            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.ALL)", "(should get six props/params for each entity object)" );
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.ALL);

            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.DBInsertAttribute)","(should get zero props/params for each entity object)");
            // Zero parameters are expected here because no MyEntity property carries CanDbInsert.
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.DBInsertAttribute);

            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.HaveSetMethod)", "(should get six props/params for each entity)");
            // All six properties have public setters, hence six parameters under HaveSetMethod.
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.HaveSetMethod);
        }
        /// <summary>
        /// MyEntity2 adds the SqlParameters array, so these calls show when that array replaces
        /// selection of individual properties.
        /// </summary>
        public void TestEntity2()
        {
            WriteHeader("=================================", $"public void {nameof(TestEntity2)}()");
            var data = new List<MyEntity2>()
            {
                new MyEntity2()
                {
                    AnotherString = "101B",
                    BoolValue = true,
                    DateTimeValue = DateTime.Now.AddYears(1),
                    FloatValue = 1,
                    IntValue = 1,
                    StringValue = "101",
                },
                new MyEntity2()
                {
                    AnotherString = "102B",
                    BoolValue = false,
                    DateTimeValue = DateTime.Now.AddYears(2),
                    FloatValue = 2,
                    IntValue = 2,
                    StringValue = "102"
                },
                new MyEntity2()
                {
                    AnotherString = "103B",
                    BoolValue = true,
                    DateTimeValue = DateTime.Now.AddYears(3),
                    FloatValue = 3,
                    IntValue = 3,
                    StringValue = "103"
                },
                new MyEntity2()
                {
                    AnotherString = "104B",
                    BoolValue = false,
                    DateTimeValue = DateTime.Now.AddYears(4),
                    FloatValue = 4,
                    IntValue = 4,
                    StringValue = "104"
                },
                new MyEntity2()
                {
                    AnotherString = "105B",
                    BoolValue = true,
                    DateTimeValue = DateTime.Now.AddYears(5),
                    FloatValue = 5,
                    IntValue = 5,
                    StringValue = "105"
                },
            };
            
            // The first three calls pass no ParamPrecedence, so ExecuteStoredProc's own default
            // applies; the banners expect five parameters taken from SqlParameters, which leaves
            // out AnotherString.
            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.ALL, ParamPrecedence.None)",
                        "(gets 5/6 params from SqlParameter[] prop because precedence is None, for each entity object)");
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.ALL);

            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.DBInsertAttribute, ParamPrecedence.None)",
                        "(gets 5/6 params from SqlParameter[] prop because precedence is None, for each entity object)");
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.DBInsertAttribute);

            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.HaveSetMethod, ParamPrecedence.None)",
                        "(gets 5/6 params from SqlParameter[] prop because precedence is None), for each entity object");
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.HaveSetMethod);

            // With UseBulkType the array is ignored and the BulkInsertType rule alone decides, so
            // ALL gives six.
            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.ALL, ParamPrecedence.UseBulkType)",
            "(gets 6/6 params - ignores SqlParameter[] prop because precedence is UseBulkType, for each entity object)");
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.ALL, ParamPrecedence.UseBulkType);

            // Zero parameters are expected; no property on MyEntity2 carries CanDbInsert.
            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.DBInsertAttribute, ParamPrecedence.UseBulkType)",
                        "(gets 0 params - ignores SqlParameter[] prop because precedence is UseBulkType and 5 props are decorated, for each entity object)");
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.DBInsertAttribute, ParamPrecedence.UseBulkType);

            // SqlParameters has only a getter, which is why the banner counts six settable
            // properties and not seven.
            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.HaveSetMethod, ParamPrecedence.UseBulkType)",
                        "(gets 6/6 params - ignores SqlParameter[] prop and 6 props have a Set method, for each entity object)");
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.HaveSetMethod, ParamPrecedence.UseBulkType);
        }
        /// <summary>
        /// MyEntity3 decorates five properties and adds a second, two-element parameter array, so
        /// these calls test choosing an array by property name.
        /// </summary>
        public void TestEntity3()
        {
            WriteHeader("=================================", $"public void {nameof(TestEntity3)}()");
            var data = new List<MyEntity3>()
            {
                new MyEntity3()
                {
                    AnotherString = "101B",
                    BoolValue = true,
                    DateTimeValue = DateTime.Now.AddYears(1),
                    FloatValue = 1,
                    IntValue = 1,
                    StringValue = "101",
                },
                new MyEntity3()
                {
                    AnotherString = "102B",
                    BoolValue = false,
                    DateTimeValue = DateTime.Now.AddYears(2),
                    FloatValue = 2,
                    IntValue = 2,
                    StringValue = "102"
                },
                new MyEntity3()
                {
                    AnotherString = "103B",
                    BoolValue = true,
                    DateTimeValue = DateTime.Now.AddYears(3),
                    FloatValue = 3,
                    IntValue = 3,
                    StringValue = "103"
                },
                new MyEntity3()
                {
                    AnotherString = "104B",
                    BoolValue = false,
                    DateTimeValue = DateTime.Now.AddYears(4),
                    FloatValue = 4,
                    IntValue = 4,
                    StringValue = "104"
                },
                new MyEntity3()
                {
                    AnotherString = "105B",
                    BoolValue = true,
                    DateTimeValue = DateTime.Now.AddYears(5),
                    FloatValue = 5,
                    IntValue = 5,
                    StringValue = "105"
                },
            };
            // Without a name, the array used is SqlParameters, inherited from MyEntity2; its
            // getter reads StringValue and the others through virtual dispatch, so it sees
            // MyEntity3's overridden values.
            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.DBInsertAttribute, ParamPrecedence.None)",
                        "(gets 5/6 params from SqlParameter[] prop because precedence is None, using SqlParameters prop)");
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.DBInsertAttribute);

            // Per the banner, a property name that does not exist falls back to SqlParameters
            // instead of failing, still giving five parameters.
            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.DBInsertAttribute, ParamPrecedence.None, ""SqlParametersXYZ"")",
                        "(gets 5/6 params because precedence is None, using SqlPArameters prop because the named property doesn't exist)");
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.DBInsertAttribute, ParamPrecedence.None, "SqlParametersXYZ");

            // Naming SqlParametersEntity3 selects the two-element array holding only StringValue
            // and IntValue.
            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.DBInsertAttribute, ParamPrecedence.None, ""SqlParametersEntity3"")",
                        "(gets 2/6 params because precedence is None, using SqlPArametersEntity3 prop)");
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.DBInsertAttribute, ParamPrecedence.None, "SqlParametersEntity3");

            // Under UseBulkType the arrays are skipped and the five CanDbInsert properties give
            // five parameters; AnotherString is left out because it is not decorated.
            WriteHeader("---------------------------------",
                        @"ExecuteStoredProc(e.AsEnumerable(),""test"", BulkInsertType.DBInsertAttribute, ParamPrecedence.UseBulkType)",
                        "(gets 5/6 params because precedence is UseBulkType and 5 props are decorated");
            ExecuteStoredProc(data.AsEnumerable(), "test", BulkInsertType.DBInsertAttribute, ParamPrecedence.UseBulkType);
        }
    }
}

/*
 * Console entry point that sets up the connection-string and business-layer singletons, prints the
 * connection string in encoded and decoded form, then runs the three entity tests in order.
 */
using PaddedwallDAL;
using System;
using ObjectExtensions;

namespace TestHarness
{
    class Program
    {
        private static PWConnectionString PWConnString => Singleton<PWConnectionStringleton>.Instance.PWConnString;
        private static BLL BLL => Singleton<BLLSingleton>.Instance.BLL;
        static void Main(string[] args)
        {
            try
            {
                Global.IsConsoleApp = true;
                // Must come before the BLL Init, which reads PWConnString from this singleton.
                Singleton<PWConnectionStringleton>.Instance.Init("Test", @"localhost", "master");
                Singleton<BLLSingleton>.Instance.Init(Singleton<PWConnectionStringleton>.Instance.PWConnString);

                Global.WriteLine($"ConnectionString (base64) = {PWConnString.ConnectionString}");
                Global.WriteLine($"ConnectionString (ascii)  = {PWConnString.ConnectionString.Base64Decode()}");

                BLL.MyMethod();
                Singleton<BLLSingleton>.Instance.BLL.MyMethod();
                var myClass = new MyClass();

                BLL.TestEntity1();
                BLL.TestEntity2();
                BLL.TestEntity3();
            }
            catch (Exception ex)
            {
                // Any exception skips the remaining tests and is printed with its stack trace; the
                // program still waits for a key afterwards.
                Global.WriteLine($"{ex.Message}{Environment.NewLine}{ex.StackTrace}");
            }
            Console.WriteLine();
            Console.WriteLine("Press a key...");
            Console.ReadKey();
        }
    }
}

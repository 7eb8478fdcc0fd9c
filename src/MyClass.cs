/*
 * Reads both singletons on every property access; the constructor reads only the connection-string
 * one.
 */
using PaddedwallDAL;

namespace TestHarness
{
    public class MyClass
    {
        PWConnectionString PWConnString => Singleton<PWConnectionStringleton>.Instance.PWConnString;
        BLL BLL => Singleton<BLLSingleton>.Instance.BLL;

        public MyClass()
        {
            _ = PWConnString;
        }
    }
}

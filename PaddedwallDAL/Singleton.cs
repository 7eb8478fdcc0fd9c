using System;

namespace PaddedwallDAL
{
    /// <summary>
    /// Holds the one shared instance of T for the process. It is made on first use of Instance.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        public static T Instance => instance.Value;
    }
}

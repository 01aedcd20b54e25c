using System;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BLL.Tests
{
    /// <summary>
    /// Each test starts with a fresh Funs.DB context on its thread, as a new request would.
    /// </summary>
    public abstract class DbTest : IDisposable
    {
        protected DbTest()
        {
            NewRequest();
        }

        public void Dispose()
        {
            NewRequest();
        }

        /// <summary>Drops this thread's context: later Funs.DB calls get a new one.</summary>
        protected static void NewRequest()
        {
            typeof(Funs).GetField("threadDB", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        protected static string NewId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>A context of its own, to read what was stored.</summary>
        protected static Model.HJGLDB Db()
        {
            return new Model.HJGLDB(Funs.ConnString);
        }
    }
}

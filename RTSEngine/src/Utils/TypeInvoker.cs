using System;
using System.Reflection;

namespace RTSEngine.Utils
{
    /// <summary>
    /// Creates objects from a type name at runtime, so towers and projectiles can be named in data.
    /// </summary>
    public static class TypeInvoker
    {
        /// <summary>
        /// It looks in the entry assembly (the game's, when a host such as a test runner has none)
        /// first, then in the assembly holding this code. It returns null if neither has the type.
        /// The name must be namespace-qualified.
        /// </summary>
        public static object InvokeConstructor(string pTypeName, object[] pParameters)
        {
            Assembly a = Assembly.GetEntryAssembly() ?? RTSEngineForm.Engine.GetType().Assembly;
            Type t = a.GetType(pTypeName, false);

            // Si on arrive pas a retrouver le type a l'aide de l'entryAssembly on essaye par l'assembly du DLL
            if (t == null)
            {
                a = Assembly.GetExecutingAssembly();
                t = a.GetType(pTypeName, false);
                if (t == null)
                    return null;
            }

            // The constructor is chosen to match the runtime types of pParameters, so the argument
            // order and types must match exactly.
            return t.InvokeMember(null,
                                  System.Reflection.BindingFlags.CreateInstance,
                                  null,
                                  null,
                                  pParameters);
        }
    }
}

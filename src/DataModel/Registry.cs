/*
 * Process-wide store of named objects shared by all tasks. Get returns null for an unknown name
 * and throws InvalidCastException when the stored object is not a T.
 */
using System.Collections.Generic;

namespace CustomNantTasks.DataModel{
    public static class Registry{
        public static T Get<T>(string name) where T : class{

            if (!repository.ContainsKey(name))
                return null;
            return (T) repository[name];
        }

        internal static void Add<T>(string name, T value){
            repository[name] = value;
        }

        private static readonly Dictionary<string, object> repository = new Dictionary<string, object>();
    }
}

/*
 * NAnt task "clearProperties" removes each listed property that currently exists.
 */
using NAnt.Core;
using NAnt.Core.Attributes;

using System.Linq;

namespace CustomNantTasks{
    [TaskName("clearProperties")]
    public class ClearPropertiesTask : Task{
        private string names = string.Empty;

        [TaskAttribute("names", Required = true)]
        public string Names{
            get { return names; }
            set { names = value; }
        }

        protected override void ExecuteTask(){
            // Spaces and commas both separate names and empty pieces are dropped, so "a, b,,c"
            // removes a, b and c.
            string[] propertyNames = names.Split(new[]{' ', ','}, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var name in propertyNames.Where(name => Properties.Contains(name)))
                Properties.Remove(name);
        }
    }
}

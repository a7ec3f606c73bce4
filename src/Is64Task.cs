/*
 * Stores the lowercased text of SystemHelpers.InternalCheckIsWow64() in the required property; for
 * a boolean result that is 'true' or 'false'.
 */
using System;
using CustomNantTasks.DataModel;
using NAnt.Core;
using NAnt.Core.Attributes;
using Evrano.Common.Helpers.System;
using Environment = System.Environment;

namespace CustomNantTasks
{
    [TaskName("System.Is64")]
    public class Is64Task : Task
    {
        private string outProperty;

        [TaskAttribute("property", Required = true)]
        public string OutProperty
        {
            get { return outProperty; }
            set { outProperty = value; }
        }

        protected override void ExecuteTask()
        {
            Properties[OutProperty] = SystemHelpers.InternalCheckIsWow64().ToString().ToLower();
        }
    }
}

/*
 * NAnt task "checkExternalProperty" copies one property into another. It substitutes a default
 * when the source is missing or falls outside an optional comma-separated list of allowed values,
 * then logs the result.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using NAnt.Core;
using NAnt.Core.Attributes;


namespace CustomNantTasks{
    [TaskName("checkExternalProperty")]
    public class CheckExternalProperty : Task{
        private string externalPropertyName;
        private string resultPropertyName;
        /// <summary>
        /// Empty unless set, so a missing source property without defaultValue yields an empty
        /// result.
        /// </summary>
        private string defaultValue = string.Empty;
        private string validValues = string.Empty;

        [TaskAttribute("externalPropertyName", Required = true)]
        public string ExternalPropertyName{
            get { return externalPropertyName; }
            set { externalPropertyName = value; }
        }

        [TaskAttribute("resultPropertyName", Required = true)]
        public string ResultPropertyName{
            get { return resultPropertyName; }
            set { resultPropertyName = value; }
        }

        [TaskAttribute("defaultValue", Required = false)]
        public string DefaultValue{
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        [TaskAttribute("validValues", Required = false)]
        public string ValidValues{
            get { return validValues; }
            set { validValues = value; }
        }

        protected override void ExecuteTask(){
            string value;
            if (Properties.Contains(externalPropertyName)){
                value = Properties[externalPropertyName];
                if (!string.IsNullOrEmpty(validValues)){
                    // Splits on commas without trimming, so "debug,release" accepts "release" but
                    // "debug, release" accepts only " release". A non-empty string always gives at
                    // least one entry, so Count is at least 1 here.
                    List<string> valuesList = validValues.Split(new[]{','}).ToList();
                    if (valuesList.Count > 0 && !valuesList.Contains(value)){
                        Log(Level.Info, "External property value is not in list of valid values. Using default value.");
                        // Example: validValues "debug,release" with a source value of "test" gives
                        // defaultValue.
                        value = defaultValue;
                    }
                }
            } else{
                value = defaultValue;
            }
            // Set on every path, so the result property exists after the task runs.
            Properties[resultPropertyName] = value;
            Log(Level.Info, resultPropertyName + ": " + value);
        }
    }
}

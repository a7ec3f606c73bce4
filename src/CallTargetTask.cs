/*
 * NAnt task "callTarget" runs a named target like the built-in call task. It first publishes each
 * nested param element as a property named "param." plus its name, and removes those properties
 * after the target returns.
 */
using System.Collections.Generic;
using System.Xml;
using NAnt.Core;
using NAnt.Core.Attributes;
using NAnt.Core.Tasks;

namespace CustomNantTasks{
    [TaskName("callTarget")]
    public class CallTargetTask : CallTask{
        private List<ParamElement> parameters = new List<ParamElement>();

        [BuildElementArray("param", ElementType = typeof(ParamElement))]
        public List<ParamElement> Parameters{
            get { return parameters; }
            set { parameters = value; }
        }

        public class ParamElement : Element{
            private string value;
            private string name;

            protected override void InitializeElement(XmlNode elementNode){
                // Falls back to the element's inner XML when no value attribute is given, so
                // <param name="x">text</param> yields "text".
                if (string.IsNullOrEmpty(value))
                    value = elementNode.InnerXml;
            }

            [TaskAttribute("value", Required = false)]
            public string Value{
                get { return value; }
                set { this.value = value; }
            }

            [TaskAttribute("name", Required = true)]
            public string ParamName{
                get { return name; }
                set { name = value; }
            }


        }

        protected override void ExecuteTask(){
            Log(Level.Info, "Target {0}.", TargetName);
            if (Verbose)
                Log(Level.Info, "Following properties can be used inside target:");
            foreach (var param in parameters){
                var name = "param." + param.ParamName;
                if (Verbose)
                    Log(Level.Info, "\t" + name + ": " + param.Value);
                // Overwrites any existing property with the same name, and for duplicate param
                // names the last one wins.
                Properties[name] = param.Value;
            }

            base.ExecuteTask();

            foreach (var param in parameters){
                // The property is removed rather than restored, so one that existed under this
                // name before the call is gone afterwards.
                Properties.Remove("param." + param.ParamName);
            }
        }
    }
}

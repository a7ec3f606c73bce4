#pragma warning disable 1591

namespace CustomNantTasks {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("project", Namespace="", IsNullable=false)]
    public class ProjectInfo {
        
        private System.Collections.Generic.List<ProjectLibSet> libsField;
        
        private System.Collections.Generic.List<ProjectCheckout> checkoutsField;
        
        private System.Collections.Generic.List<ProjectInfo> dependsOnField;
        
        private System.Collections.Generic.List<BuildProject> buildProjectsField;
        
        private System.Collections.Generic.List<ProjectProperty> propertiesField;
        
        private string nameField;
        
        private string versionField;
        
        private string versionLibsField;
        
        private string customBranchNameField;
        
        public ProjectInfo() {
            this.propertiesField = new System.Collections.Generic.List<ProjectProperty>();
            this.buildProjectsField = new System.Collections.Generic.List<BuildProject>();
            this.dependsOnField = new System.Collections.Generic.List<ProjectInfo>();
            this.checkoutsField = new System.Collections.Generic.List<ProjectCheckout>();
            this.libsField = new System.Collections.Generic.List<ProjectLibSet>();
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("libset", IsNullable=false)]
        public System.Collections.Generic.List<ProjectLibSet> libs {
            get {
                return this.libsField;
            }
            set {
                this.libsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("checkout", IsNullable=false)]
        public System.Collections.Generic.List<ProjectCheckout> checkouts {
            get {
                return this.checkoutsField;
            }
            set {
                this.checkoutsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("project", IsNullable=false)]
        public System.Collections.Generic.List<ProjectInfo> dependsOn {
            get {
                return this.dependsOnField;
            }
            set {
                this.dependsOnField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("buildProject", IsNullable=false)]
        public System.Collections.Generic.List<BuildProject> buildProjects {
            get {
                return this.buildProjectsField;
            }
            set {
                this.buildProjectsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("property", IsNullable=false)]
        public System.Collections.Generic.List<ProjectProperty> properties {
            get {
                return this.propertiesField;
            }
            set {
                this.propertiesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string versionLibs {
            get {
                return this.versionLibsField;
            }
            set {
                this.versionLibsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string customBranchName {
            get {
                return this.customBranchNameField;
            }
            set {
                this.customBranchNameField = value;
            }
        }
        private string _FileOnDisk;
        public string FileOnDisk {
		    get { return _FileOnDisk;}
		    set { _FileOnDisk = value;}
	    }
        
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProjectLibSet {
        
        private System.Collections.Generic.List<string> libField;
        
        private string checkoutPathField;
        
        public ProjectLibSet() {
            this.libField = new System.Collections.Generic.List<string>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("lib")]
        public System.Collections.Generic.List<string> lib {
            get {
                return this.libField;
            }
            set {
                this.libField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkoutPath {
            get {
                return this.checkoutPathField;
            }
            set {
                this.checkoutPathField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProjectProperty {
        
        private string nameField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BuildProject {
        
        private string keyField;
        
        private string projectPathField;
        
        private string buildResultPathField;
        
        private string projectNameField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string projectPath {
            get {
                return this.projectPathField;
            }
            set {
                this.projectPathField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string buildResultPath {
            get {
                return this.buildResultPathField;
            }
            set {
                this.buildResultPathField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string projectName {
            get {
                return this.projectNameField;
            }
            set {
                this.projectNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProjectCheckout {
        
        private System.Collections.Generic.List<string> pathField;
        
        private System.Collections.Generic.List<string> dependsField;
        
        private string keyField;
        
        private string solutionPathField;
        
        public ProjectCheckout() {
            this.dependsField = new System.Collections.Generic.List<string>();
            this.pathField = new System.Collections.Generic.List<string>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("path")]
        public System.Collections.Generic.List<string> path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("depends")]
        public System.Collections.Generic.List<string> depends {
            get {
                return this.dependsField;
            }
            set {
                this.dependsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string solutionPath {
            get {
                return this.solutionPathField;
            }
            set {
                this.solutionPathField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=true)]
    public class BuildProjectList {
        
        private System.Collections.Generic.List<BuildProject> buildProjectField;
        
        public BuildProjectList() {
            this.buildProjectField = new System.Collections.Generic.List<BuildProject>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("buildProject")]
        public System.Collections.Generic.List<BuildProject> buildProject {
            get {
                return this.buildProjectField;
            }
            set {
                this.buildProjectField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=true)]
    public class ProjectLibsList {
        
        private System.Collections.Generic.List<ProjectLibSet> libsetField;
        
        public ProjectLibsList() {
            this.libsetField = new System.Collections.Generic.List<ProjectLibSet>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("libset")]
        public System.Collections.Generic.List<ProjectLibSet> libset {
            get {
                return this.libsetField;
            }
            set {
                this.libsetField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=true)]
    public class ProjectDependenciesList {
        
        private System.Collections.Generic.List<ProjectInfo> projectField;
        
        public ProjectDependenciesList() {
            this.projectField = new System.Collections.Generic.List<ProjectInfo>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("project")]
        public System.Collections.Generic.List<ProjectInfo> project {
            get {
                return this.projectField;
            }
            set {
                this.projectField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=true)]
    public class ProjectPropertiesList {
        
        private System.Collections.Generic.List<ProjectProperty> propertyField;
        
        public ProjectPropertiesList() {
            this.propertyField = new System.Collections.Generic.List<ProjectProperty>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("property")]
        public System.Collections.Generic.List<ProjectProperty> property {
            get {
                return this.propertyField;
            }
            set {
                this.propertyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18047")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=true)]
    public class ProjectCheckouts {
        
        private System.Collections.Generic.List<ProjectCheckout> checkoutField;
        
        public ProjectCheckouts() {
            this.checkoutField = new System.Collections.Generic.List<ProjectCheckout>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("checkout")]
        public System.Collections.Generic.List<ProjectCheckout> checkout {
            get {
                return this.checkoutField;
            }
            set {
                this.checkoutField = value;
            }
        }
    }
}
#pragma warning restore 1591

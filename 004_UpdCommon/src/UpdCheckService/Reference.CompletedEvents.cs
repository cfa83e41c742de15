using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;



namespace UpdCommon.UpdCheckService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetDownFileListCompletedEventHandler(object sender, GetDownFileListCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetSoftVersionCompletedEventHandler(object sender, GetSoftVersionCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void HelloWorldCompletedEventHandler(object sender, HelloWorldCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void WriteServerConfigCompletedEventHandler(object sender, WriteServerConfigCompletedEventArgs e);
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetDownFileListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal GetDownFileListCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetSoftVersionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal GetSoftVersionCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class HelloWorldCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal HelloWorldCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class WriteServerConfigCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        internal WriteServerConfigCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
}

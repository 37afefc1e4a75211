namespace HelloWorld
{
    public partial class WebForm1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Login Login1;
        protected global::System.Web.UI.WebControls.XmlDataSource XmlDataSource1;
    }
}

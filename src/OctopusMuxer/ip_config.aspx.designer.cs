namespace OctopusMuxer
{
    public partial class ip_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Image ImageLogo;

        protected global::System.Web.UI.WebControls.Label LabelProductName;

        protected global::System.Web.UI.WebControls.HyperLink HyperLink3;

        protected global::System.Web.UI.WebControls.HyperLink HyperLink1;

        protected global::System.Web.UI.WebControls.HyperLink HyperLink2;

        protected global::System.Web.UI.WebControls.HyperLink HyperLink4;

        protected global::System.Web.UI.WebControls.HyperLink HyperLink5;
    }
}

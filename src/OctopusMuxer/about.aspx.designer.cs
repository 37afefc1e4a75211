namespace OctopusMuxer
{
    public partial class About
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Image ImageLogo;
        protected global::System.Web.UI.WebControls.Label LabelProductName;
        protected global::System.Web.UI.WebControls.HyperLink HyperLink3;
        protected global::System.Web.UI.WebControls.HyperLink HyperLink1;
        protected global::System.Web.UI.WebControls.HyperLink HyperLink2;
        protected global::System.Web.UI.WebControls.HyperLink HyperLink4;
        protected global::System.Web.UI.WebControls.HyperLink HyperLink5;
        protected global::System.Web.UI.WebControls.Label LabelCopyright;
        protected global::System.Web.UI.WebControls.Label LabelDesignedBy;
        protected global::System.Web.UI.WebControls.Label LabelTechsupport;
    }
}

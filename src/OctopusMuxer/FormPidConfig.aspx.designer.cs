namespace OctopusMuxer
{
    public partial class PidConfig
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label IdHeader;

        protected global::System.Web.UI.WebControls.PlaceHolder MainTablePlaceholder;

        protected global::System.Web.UI.WebControls.Label LabelError;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button1;
    }
}

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Teltemex;

namespace OctopusMuxer
{
    public partial class About : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ProductInfo pr_info = new ProductInfo();
            LabelProductName.Text = pr_info.GetProductName();
            ImageLogo.ImageUrl = pr_info.GetLogoURL();
            ProductInfo.copyright_info ci = new ProductInfo.copyright_info();
            // InitCopyrightInfo fills ci through the ref argument, so the three labels below show
            // the values ci holds after that call.
            pr_info.InitCopyrightInfo(ref ci);
            LabelCopyright.Text = ci.copyright;
            LabelDesignedBy.Text = ci.designed_by;
            LabelTechsupport.Text = ci.techsupport;
        }
    }
}

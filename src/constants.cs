/*
 * Version number parts; read in order they give 10.0.0.409.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

class Constants
{
    public const int major = 10;
    public const int minor1 = 0;
    public const int minor2 = 0;
    public const int revision = 409;
}

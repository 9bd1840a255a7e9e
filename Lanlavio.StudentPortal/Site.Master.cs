/*
 * Code-behind of the site master page, whose load handler does nothing.
 */
using System;

namespace Lanlavio.StudentPortal
{
    public class LanlavioSiteMasterPage : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}

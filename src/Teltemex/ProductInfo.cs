using System;

namespace Teltemex
{
    /// <summary>
    /// Product name, logo and copyright lines that every page's header shows.
    /// </summary>
    public class ProductInfo
    {
        public struct copyright_info
        {
            public string copyright;
            public string designed_by;
            public string techsupport;
        }

        public string GetProductName()
        {
            return "Octopus Muxer";
        }

        public string GetLogoURL()
        {
            return "~/Images/logo.png";
        }

        public void InitCopyrightInfo(ref copyright_info ci)
        {
            ci.copyright = "Copyright (c) Teltemex. All rights reserved.";
            ci.designed_by = "Designed by Teltemex";
            ci.techsupport = "Technical support: Teltemex";
        }
    }
}

/*
 * Base for modules that carry category, article, album and photo ids between postbacks in view
 * state, along with a permission flag. It also shrinks photo dimensions to fit a box.
 * InitProperties fills the ids from the query string and sets the flag through the overridable
 * GetCanOperation.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using SyviRel.XFramework;

namespace SyviRel.IfNuke.Web.UI
{
    public class MySpaceModuleBase : PortalModuleBase
    {
        #region Properties
        protected int CategoryId
        {
            get
            {
                object obj = ViewState["CategoryId"];
                // An id that was never stored reads as MagicValue.IdNull rather than zero.
                return obj == null ? MagicValue.IdNull : (int)obj;
            }
            set { ViewState["CategoryId"] = value; }
        }

        protected int ArticleId
        {
            get
            {
                object obj = ViewState["ArticleId"];
                return obj == null ? MagicValue.IdNull : (int)obj;
            }
            set { ViewState["ArticleId"] = value; }
        }

        protected int AlbumId
        {
            get
            {
                object obj = ViewState["AlbumId"];
                return obj == null ? MagicValue.IdNull : (int)obj;
            }
            set { ViewState["AlbumId"] = value; }
        }

        protected int PhotoId
        {
            get
            {
                object obj = ViewState["PhotoId"];
                return obj == null ? MagicValue.IdNull : (int)obj;
            }
            set { ViewState["PhotoId"] = value; }
        }

        protected bool CanOperation
        {
            get
            {
                object obj = ViewState["CanOperation"];
                // Missing state reads as false.
                return (obj != null && (bool)obj == true);
            }
            set { ViewState["CanOperation"] = value; }
        }
        #endregion

        #region Methods
        protected virtual void InitProperties()
        {
            // Only keys present in the query string overwrite view state, and a non-numeric value
            // makes int.Parse throw FormatException.
            if (Request.QueryString["CategoryId"] != null) CategoryId = int.Parse(Request.QueryString["CategoryId"]);
            if (Request.QueryString["ArticleId"] != null) ArticleId = int.Parse(Request.QueryString["ArticleId"]);
            if (Request.QueryString["AlbumId"] != null) AlbumId = int.Parse(Request.QueryString["AlbumId"]);
            if (Request.QueryString["PhotoId"] != null) PhotoId = int.Parse(Request.QueryString["PhotoId"]);
            CanOperation = GetCanOperation();
        }

        /// <summary>
        /// Subclasses override this to change who may operate; the default allows only portal
        /// admins.
        /// </summary>
        protected virtual bool GetCanOperation()
        {
            return PortalSecurity.IsPortalAdmin();
        }

        /// <summary>
        /// Scales both sides by a single factor so the aspect ratio is kept, and only when a side
        /// exceeds its maximum; smaller images come back unchanged. A maxHeight of zero throws
        /// DivideByZeroException.
        /// </summary>
        public static Size ResizePhoto(int width, int height, int maxWidth, int maxHeight)
        {
            decimal maxW = maxWidth;
            decimal maxH = maxHeight;
            decimal sizeRate = maxW / maxHeight;

            int imageWidth, imageHeight;
            decimal vWidth = width; decimal vHeight = height;

            if (vWidth > maxW || vHeight > maxH)
            {
                decimal val;
                // An image wider than the box ratio is limited by width. Example: 800x600 into
                // 400x400 gives ratio 1.33 > 1 and val 2, so the result is 400x300.
                if ((vWidth / vHeight) > sizeRate) val = vWidth / maxW;
                else val = vHeight / maxHeight;
                // Convert.ToInt32 rounds the decimal to the nearest integer, with ties going to
                // even.
                imageWidth = Convert.ToInt32(vWidth / val);
                imageHeight = Convert.ToInt32(vHeight / val);
            }
            else
            {
                imageWidth = width;
                imageHeight = height;
            }

            return new Size(imageWidth, imageHeight);
        }
        #endregion
    }
}

/*
 * Serves both as the data shape of a report form item and as the client that fetches lists of
 * those items. Every item property is a plain string that Json.NET fills by name from the report
 * service's reply, including values such as positions and sizes. Callers must therefore parse
 * those values themselves. The three public lookups send a GET through ApiPeldevioReport and pass
 * the reply to GetListObject, which parses it only on 200 OK.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;

namespace SharedServiceClient.PeldevioReport
{
    public class ApiFormItem
    {
        /// <summary>
        /// Json.NET builds each item through the default constructor, so every deserialized item
        /// also creates its own ApiPeldevioReport.
        /// </summary>
        private ApiPeldevioReport apiPeldevioReport = new ApiPeldevioReport();

        /// <summary>
        /// Each property below is a plain get/set over one of these fields, with no conversion or
        /// validation.
        /// </summary>
        private string formItemId;
        private string formDesignId;
        private string itemId;
        private string itemName;
        /// <summary>
        /// PositionX, PositionY, Width and Height arrive as text, e.g. "120". A null or non-numeric
        /// value fails when a caller converts it, not during deserialization.
        /// </summary>
        private string positionX;
        private string positionY;
        private string width;
        private string height;
        private string fontName;
        private string fontSize;
        private string message;
        private string fontWeightName;
        /// <summary>
        /// Page is a string; the same kind of value is sent as the page query parameter by
        /// GetFormItemsByFormDesignIdAndPage.
        /// </summary>
        private string page;
        private string maxPositionY;
        private string maxPositionX;
        private string formatCenter;
        private string dayMonthYear;
        /// <summary>
        /// CustomQuery and DataCustom are carried as text only; nothing in this class reads or runs
        /// them.
        /// </summary>
        private string customQuery;
        private string dataCustom;
        private string barcodeRotateId;
        private string cutLine;
        private string imageName;
        private string imageLogo;

        public string FormItemId
        {
            get { return formItemId; }
            set { formItemId = value; }
        }

        public string FormDesignId
        {
            get { return formDesignId; }
            set { formDesignId = value; }
        }

        public string ItemId
        {
            get { return itemId; }
            set { itemId = value; }
        }

        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        public string PositionX
        {
            get { return positionX; }
            set { positionX = value; }
        }

        public string PositionY
        {
            get { return positionY; }
            set { positionY = value; }
        }

        public string Width
        {
            get { return width; }
            set { width = value; }
        }

        public string Height
        {
            get { return height; }
            set { height = value; }
        }

        public string FontName
        {
            get { return fontName; }
            set { fontName = value; }
        }


        public string FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public string FontWeightName
        {
            get { return fontWeightName; }
            set { fontWeightName = value; }
        }

        public string Page
        {
            get { return page; }
            set { page = value; }
        }

        public string MaxPositionY
        {
            get { return maxPositionY; }
            set { maxPositionY = value; }
        }

        public string MaxPositionX
        {
            get { return maxPositionX; }
            set { maxPositionX = value; }
        }

        public string FormatCenter
        {
            get { return formatCenter; }
            set { formatCenter = value; }
        }

        public string DayMonthYear
        {
            get { return dayMonthYear; }
            set { dayMonthYear = value; }
        }

        public string CustomQuery
        {
            get { return customQuery; }
            set { customQuery = value; }
        }

        public string DataCustom
        {
            get { return dataCustom; }
            set { dataCustom = value; }
        }

        public string BarcodeRotateId
        {
            get { return barcodeRotateId; }
            set { barcodeRotateId = value; }
        }

        public string CutLine
        {
            get { return cutLine; }
            set { cutLine = value; }
        }

        public string ImageName
        {
            get { return imageName; }
            set { imageName = value; }
        }

        public string ImageLogo
        {
            get { return imageLogo; }
            set { imageLogo = value; }
        }

        /// <summary>
        /// Returns the parsed list only for 200 OK; any other status gives an empty list. A null
        /// restResponse, which ApiPeldevioReport returns when no report link is set, makes the
        /// StatusCode read throw, and that error comes back as a new Exception with only its
        /// message.
        /// </summary>
        protected List<ApiFormItem> GetListObject(IRestResponse restResponse)
        {
            List<ApiFormItem> result = new List<ApiFormItem>();
            try
            {
                
                if (restResponse.StatusCode == HttpStatusCode.OK)
                {
                    // A body of "null" deserializes to null, so a caller can receive null rather
                    // than an empty list.
                    return JsonConvert.DeserializeObject<List<ApiFormItem>>(restResponse.Content);
                   
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public List<ApiFormItem> GetFormItemsByFormDesignId(string formDesignId)
        {
            // These links have no "api/" prefix and are appended to the report service URL after
            // "/".
            return GetListObject(apiPeldevioReport.GetRestponse("GetFormItemsByFormDesignId?formDesignId=" + formDesignId));
        }

        public List<ApiFormItem> GetFormItemsByFormDesignIdAndPage(string formDesignId, string page, string vn)
        {
            // The three values are joined into the query as given, e.g.
            // "GetFormItemsByFormDesignIdAndPage?formDesignId=5&page=1&vn=123".
            return GetListObject(apiPeldevioReport.GetRestponse("GetFormItemsByFormDesignIdAndPage?formDesignId=" + formDesignId + "&page=" + page + "&vn=" + vn));
        }

        public List<ApiFormItem> GetPageByFormDesignId(string formDesignId)
        {
            return GetListObject(apiPeldevioReport.GetRestponse("GetPageByFormDesignId?formDesignId=" + formDesignId));
        }
    }
}

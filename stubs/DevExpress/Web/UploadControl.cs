// Stand-in for the DevExpress upload control (DevExpress.Web.ASPxUploadControl): a file input and
// an Upload button; the posted file raises FileUploadComplete.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    public delegate void FileUploadCompleteEventHandler(object sender, FileUploadCompleteEventArgs e);

    public class UploadedFile
    {
        private readonly HttpPostedFile file;
        public UploadedFile(HttpPostedFile file) { this.file = file; }
        public string FileName => Path.GetFileName(file.FileName);
        public long ContentLength => file.ContentLength;
        public byte[] FileBytes
        {
            get
            {
                var bytes = new byte[file.ContentLength];
                file.InputStream.Position = 0;
                file.InputStream.Read(bytes, 0, bytes.Length);
                return bytes;
            }
        }
        public void SaveAs(string fileName) => file.SaveAs(fileName);
    }

    public class FileUploadCompleteEventArgs : EventArgs
    {
        public FileUploadCompleteEventArgs(UploadedFile uploadedFile) { UploadedFile = uploadedFile; }
        public UploadedFile UploadedFile { get; }
        /// <summary>
        /// IsValid and CallbackData are only stored and nothing in this stub reads them, whereas in
        /// DevExpress setting IsValid to false marks the upload as failed and CallbackData reaches
        /// the client-side FileUploadComplete event.
        /// </summary>
        public bool IsValid { get; set; } = true;
        public string CallbackData { get; set; }
    }

    public class ASPxUploadControl : WebControl, IPostBackDataHandler
    {
        private HttpPostedFile postedFile;

        public event FileUploadCompleteEventHandler FileUploadComplete;

        public string UploadButtonText { get; set; } = "Upload";

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.RegisterRequiresPostBack(this);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page.Form != null) Page.Form.Enctype = "multipart/form-data";
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            postedFile = Page.Request.Files[UniqueID];
            return postedFile != null && postedFile.ContentLength > 0;
        }

        public void RaisePostDataChangedEvent()
        {
            FileUploadComplete?.Invoke(this, new FileUploadCompleteEventArgs(new UploadedFile(postedFile)));
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write($"<span id=\"{ClientID}\"><input type=\"file\" name=\"{UniqueID}\" /> <input type=\"submit\" value=\"{HttpUtility.HtmlAttributeEncode(UploadButtonText)}\" /></span>");
        }
    }
}

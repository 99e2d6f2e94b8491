using System;

namespace POSCelulares_WPF.Models
{
    /// <summary>
    /// Represents a Web-Link which has a Url property etc
    /// </summary>
    public class Link
    {
        public Link(string title, string url)
        {
            Title = title;
            // Throws UriFormatException unless url is absolute.
            Url = new Uri(url, UriKind.Absolute);
        }

        public string Title { get; set; }
        public Uri Url { get; set; }
    }
}

// Stand-in for the server API client's folder, which comes with the server's client library and
// can't be had here: the id and name that the upload-folder picker shows and hands on.
using System;

namespace Talmevel.Client.Recorder.ApiClient.RestObjects
{
    /// <summary>
    /// A folder on the server that recordings can be uploaded to.
    /// </summary>
    public class Folder
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}

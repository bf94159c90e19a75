// Stand-in for the Unity engine's WWW download, written for this project: reads file:// addresses at
// once and fetches http://localhost ones in the background (other addresses give nothing). A coroutine
// that yields it resumes once isDone. LoadImageIntoTexture sizes the texture from the PNG header.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly Task<byte[]> download;

        public WWW(string url)
        {
            var uri = new Uri(url);
            if (uri.IsFile)
                download = Task.FromResult(File.Exists(uri.LocalPath) ? File.ReadAllBytes(uri.LocalPath) : new byte[0]);
            else if (uri.Scheme == Uri.UriSchemeHttp && uri.IsLoopback)
                download = http.GetByteArrayAsync(uri);
            else
                download = Task.FromResult(new byte[0]);
        }

        public bool isDone => download.IsCompleted;
        public byte[] bytes => download.IsCompletedSuccessfully ? download.Result : new byte[0];

        public void LoadImageIntoTexture(Texture2D tex)
        {
            var b = bytes;
            if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                tex.Resize(BigEndian(b, 16), BigEndian(b, 20));
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

        public void Dispose() { }
    }
}

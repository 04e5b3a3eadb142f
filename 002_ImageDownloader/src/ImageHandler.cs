/*
 * Holds one image request, meaning the relative file path and URL to fetch, together with its
 * outcome. The download manager queues it and later fills the texture and time through
 * SetDownloadData. Callers poll IsFinish and IsSucceed to know when the texture or sprite can be
 * read.
 */
using System;
using System.IO;
using UnityEngine;

namespace ImageDownloader
{
	public class ImageHandler
	{
		//--------------------
        // public

        public string FileName { get; private set; }
        public string DirectoryName { get; private set; }
        public string Url { get; private set; }
        public bool IsFinish { get; private set; }
        public bool IsSucceed { get; private set; }
        /// <summary>
        /// A relative path: when DirectoryName is null or empty only FileName is used, otherwise
        /// "icons" and "a.png" become "icons/a.png" with the platform separator.
        /// </summary>
        public string FilePath
        {
            get
            {
                if (string.IsNullOrEmpty(DirectoryName))
                {
                    return FileName;
                }
                return Path.Combine(DirectoryName, FileName);
            }
        }
        public DateTime LastUpdateTime { get; private set; }
        public Texture2D ImageTexture { get; private set; }


		//------------------
		// constructer

		public ImageHandler(string fileName, string directoryName, string url)
        {
            Reset(fileName, directoryName, url);
        }

        public void Reset()
        {
            Reset(FileName, DirectoryName, Url);
        }

        public void Reset(string fileName, string directoryName, string url)
        {
            FileName = fileName;
            DirectoryName = directoryName;
            Url = url;
            ImageTexture = null;

            IsFinish = false;
        }

        /// <summary>
        /// The only place that marks the request finished; a null texture records a failed
        /// download.
        /// </summary>
        public void SetDownloadData(Texture2D tex, DateTime time)
        {
            ImageTexture = tex;
            IsFinish = true;
            LastUpdateTime = time;
            IsSucceed = tex != null;
        }

        public Sprite SpriteData
        {
            get
            {
                if (ImageTexture != null)
                {
                    // Builds a new Sprite on every read, spanning the whole texture with its pivot
                    // at the bottom-left corner.
                    return Sprite.Create(ImageTexture, new Rect(0, 0, ImageTexture.width, ImageTexture.height), Vector2.zero);
                }
                return null;
            }
        }

	}
}

/*
 * Reads and writes image files under Application.persistentDataPath, taking paths relative to it.
 * LoadImage returns a decoded texture or null, SaveImage encodes to PNG and writes it after
 * removing any old file, and DeleteDataFolder removes a whole subfolder. Errors are logged and
 * swallowed, so callers only ever get back null or a texture.
 */
using System.IO;
using UnityEngine;

namespace ImageDownloader
{
    // ローカルキャッシュ用クラス
    public class ImageLocalCache
	{
        /// <summary>
        /// PNG encodings of at most this many bytes are not written to disk; SaveImage returns a
        /// blank texture instead.
        /// </summary>
        const int UnityImageMinLength = 122;
        //---------------------
		// public

        // 画像を読み込む
        // null = 画像なし
        public static Texture2D LoadImage(string filePath)
        {
            try
            {
                var path = GetFullPath(filePath);

                if (!File.Exists(path))
                {
                    Log("LoadImage : " + path + " file not exists ...");
                    return null;
                }

                byte[] bytes = File.ReadAllBytes(path);

                // The 1x1 size is only a starting point; Texture2D.LoadImage resizes the texture
                // to the decoded image.
                var result = new Texture2D(1, 1);
                result.LoadImage(bytes);
                Log("LoadImage : " + path + " load success !!");

                return result;
            }
            catch (System.Exception err)
            {
                Debug.LogError(err.Message);
                return null;
            }
        }

        // Save image
        // tex -> success : param.tex , failure : blank image
        public static Texture2D SaveImage(Texture2D tex, string filePath)
        {
            try
            {
                var path = GetFullPath(filePath);
                if (File.Exists(path))
                {
                    Log("SaveImage : " + path + " delete old file");
                    // The old file is deleted before the size check below, so a too-small encoding
                    // leaves no file at this path.
                    File.Delete(path);
                }
                CheckFolder(path);

                var arrByte = tex.EncodeToPNG();
                if(arrByte.Length <= UnityImageMinLength) {
                    // The caller gets a 1x1 fully transparent black texture in place of the one
                    // passed in, and nothing is saved.
                    tex = null;
                    tex = new Texture2D(1, 1);
                    var blankColor = Color.black;
                    blankColor.a = 0;
                    tex.SetPixel(0, 0, blankColor);
                    tex.Apply();
                    return tex;
                }
                File.WriteAllBytes(path, arrByte);
                Log("SaveImage : " + path + " save success !!");

                return tex;
            }
            catch (System.Exception err)
            {
                Debug.LogError(err.Message);
                // On an exception the texture passed in is returned, so a failed write still hands
                // back the image data.
                return tex;
            }
        }



        // PersistentDataを消去
        public static void DeleteDataFolder(string folder)
        {
            try
            {
                if (Directory.Exists(Application.persistentDataPath + "/" + folder))
                {
                    Directory.Delete(Application.persistentDataPath + "/" + folder, true);
                }
            }
            catch (System.Exception err)
            {
                Debug.LogError(err.Message);
            }
        }

        static void CheckFolder(string fullpath)
        {
            // Creates the missing parent directory, including intermediate ones, so WriteAllBytes
            // works for a new subfolder.
            string folderPath = Path.GetDirectoryName(fullpath);
            if (!Directory.Exists(folderPath))
            {
                Log("CheckFolder create folder  : " + folderPath);
                Directory.CreateDirectory(folderPath);
            }
        }

        static string GetFullPath(string filePath)
        {
            return Path.Combine(Application.persistentDataPath, filePath);
        }


        static void Log(string str)
        {
            Debug.Log("###>>>ImageLocalCache =>\n" + str);
        }
	}
}

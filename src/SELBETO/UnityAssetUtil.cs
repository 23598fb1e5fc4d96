/*
 * Loads image files into textures or sprites and writes byte arrays to new files.
 */
using System;
using System.IO;
using UnityEngine;

namespace SELBETO {
	[Obsolete]
	public class UnityAssetUtil {
		/// <summary>
		/// 读取本地某一目录下的图片并返回 sprite
		/// </summary>
		/// <returns></returns>
		[Obsolete]
		public static Sprite ReadSprite(string _path) {
			// The 1x1 texture is only a placeholder; LoadImage resizes it to the decoded image.
			byte[] bytes = FileUtil.ReadFileWithByte(_path);
			Texture2D tex = new Texture2D(1,1);
			tex.LoadImage(bytes);
			if (tex == null) return null;
			// The sprite covers the whole texture, with its pivot in the centre.
			Sprite sp = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),new Vector2(0.5f,0.5f));
			return sp;
		}
		
		/// <summary>
		/// 读取本地某一目录下的图片并返回 Texture
		/// </summary>
		/// <returns></returns>
		[Obsolete]
		public Texture2D ReadTexture(string _path) {
			byte[] bytes = FileUtil.ReadFileWithByte(_path);
			Texture2D tex = new Texture2D(1,1);
			tex.LoadImage(bytes);
			return tex;
		}
	
		/// <summary>
		/// 保存文件
		/// </summary>
		/// <param name="path"></param>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public static bool SaveAssets(string path,byte[] bytes) {
			// An existing file is left untouched and still reported as success. Only an exception
			// while creating or writing returns false.
			FileInfo fileInfo = new FileInfo(path);
			if (!fileInfo.Exists) {
				try {
					FileStream fs = fileInfo.Create();
					fs.Write(bytes,0,bytes.Length);
					fs.Close();
					fs.Dispose();
					return true;
				} catch {
					return false;
				}
			} else {
				return true;
			}
		}
	}
}

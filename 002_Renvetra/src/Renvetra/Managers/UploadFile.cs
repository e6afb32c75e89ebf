/*
 * Holds a file's bytes and the names used when posting it in an upload form, and builds such
 * holders from paths or a whole directory. ConnectionManager posts FullNameFile as the file name
 * and uses KeySend to name the field in multi-file uploads. Files are read at once, so a list
 * holds every file's contents in memory.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace Renvetra.Managers
{
	public class UploadFile
	{
		public byte[] Bytes;
		public string NameFile;
		public string FullNameFile;
		public string KeySend;
		public string MimeType;

		public UploadFile( string fullNameFile, byte[] bytes, string keySendAs = "" )
		{
			FullNameFile = fullNameFile;
			// NameFile drops the folder and extension, so "covers/ch1.png" gives "ch1", while
			// FullNameFile keeps the string as passed.
			NameFile = Path.GetFileNameWithoutExtension(fullNameFile);
			Bytes = bytes;
			KeySend = keySendAs;
		}

		/// <summary>
		/// Keeps the old extension: renaming "ch1.png" to "b7" gives FullNameFile "b7.png".
		/// </summary>
		public void ChangeName( string newName )
		{
			NameFile = newName;
			FullNameFile = newName+Path.GetExtension(FullNameFile);
		}

		/// <summary>
		/// Only the file name is kept, not its folder, and a missing or unreadable path throws from
		/// File.ReadAllBytes.
		/// </summary>
		public static UploadFile GetFile( string path )
		{
			string fileName = Path.GetFileName(path);
			byte[] bytes = File.ReadAllBytes(path);

			return new UploadFile( fileName, bytes, string.Empty );
		}

		public static List<UploadFile> GetFiles( string[] paths )
		{
			List<UploadFile> retVal = new List<UploadFile>();

			foreach( string path in paths )
			{
				UploadFile upFile = GetFile( path );
				retVal.Add(upFile);
			}

			return retVal;
		}

		/// <summary>
		/// MAKE LISTT UPLOAD FILE FROM DIRECTORY
		/// </summary>
		public static List<UploadFile> MakeListFile( string path )
		{
			// Reads only top-level files, not subfolders. It returns null instead of an empty list
			// when there are none, which SendToUpload reports as code -1.
			string[] listpath = Directory.GetFiles(path);

			if( listpath.Length < 1 ) 
			{
				Debug.Log("No files on path : "+path);
				return null;
			}

			List<UploadFile> retVal = new List<UploadFile>();

			for( int i = 0; i < listpath.Length; i++ )
			{
				var path2 = listpath[i];

				string fileName = Path.GetFileName(path2);
				byte[] bytes = File.ReadAllBytes(path2);

				UploadFile upFile = new UploadFile( fileName, bytes, string.Empty );
				retVal.Add(upFile);	
			}

			return retVal;
		}
	}
}

/*
 * Runs HTTP exchanges with the game's API server as coroutines on one persistent MonoBehaviour:
 * JSON requests, asset downloads and file uploads. Entry points build the URL from the root, an
 * optional path segment and the action script, then start a coroutine. It posts a form, checks
 * transport status, optionally decrypts the body with the shared Rijndael key and IV, and parses a
 * JSON envelope with Success, Data and Error fields. Success hands Data to the caller, and
 * failures reach onError as a code and message. Single-file downloads are handed to ZipManager for
 * extraction.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Renvetra.API;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using ICSharpCode.SharpZipLib.Zip;
using Renvetra.Core.Managers;

namespace Renvetra.Managers 
{
	public class ConnectionManager : MonoBehaviour 
	{
		#region ACCESSOR

		static ConnectionManager _instance;

		/// <summary>
		/// Created lazily on first access by attaching the component to PersistentObject's game
		/// object and marking it DontDestroyOnLoad, so callers share one instance whose coroutines
		/// survive scene loads. A ConnectionManager added any other way is never stored here.
		/// </summary>
		public static ConnectionManager Instance
		{
			get
			{
				if (_instance == null)
				{
					var go = Core.Managers.PersistentObject.Instance.gameObject;
					_instance = go.AddComponent<ConnectionManager>();
					DontDestroyOnLoad(_instance);
				}
				return _instance;
			}
		}

		/// <summary>
		/// Reflects only the device's reported network reachability and does not contact the
		/// server, so true does not mean a request will succeed.
		/// </summary>
		public static bool HasConnection
		{
			get 
			{
				return Application.internetReachability != NetworkReachability.NotReachable; 
			}
		}
		#endregion

		#region FIELD
		private const string _rootUrl = "https://api.example/";
		private const string _actionUrl = "actionrequest.php";

		
		/// <summary>
		/// Checked when a JSON request is built and when any response arrives. When true, JSON
		/// requests go out as one encrypted field, and every response body, uploads included, is
		/// base64-decoded and decrypted before parsing.
		/// </summary>
		public bool EncryptData = true;
		public APIErrorCode APIError = new APIErrorCode();

		/// <summary>
		/// Both strings become bytes as ASCII. The IV must give exactly 32 bytes to match the
		/// 256-bit block size set in Encrypt and Decrypt, and the key must give a valid Rijndael
		/// key length.
		/// </summary>
		private const string EncryptKey = @"REPLACE_WITH_32_CHAR_ENCRYPT_KEY";
		private const string EncryptIv = @"REPLACE_WITH_32_CHAR_INIT_VECTOR";

		#endregion
		#region GAME_LOOP

		#endregion

		#region CORE_FUNCTION

		/// <summary>
		/// Returns at once, because the request runs as a coroutine on this component, so disabling
		/// or destroying the component stops it. With url "vn_analytic" the address is the root, a
		/// slash, "vn_analytic/" and actionrequest.php. An empty url drops the middle segment.
		/// </summary>
		public void SendJobImmediate( string url, string jsonString, UnityAction<JObject> onSuccess = null, UnityAction<int, string> onFail = null )
		{
			var urlString = _rootUrl + "/";
			urlString += ( !string.IsNullOrEmpty(url) ? url + "/" : string.Empty );
			urlString += _actionUrl;
			StartCoroutine(SendRequestImmediate(urlString, jsonString, onSuccess, onFail));
		}

		/// <summary>
		/// Works in two stages: it asks the API for file locations, then downloads them. If Data
		/// holds "path", that one file is saved and extracted by ZipManager, which receives
		/// onSuccess. Otherwise Data must hold a "list_path" array whose entries are each saved
		/// without extraction.
		/// </summary>
		public void DownloadAsset( string url, string jsonString, string pathAsset, UnityAction<float, string> onProgress = null, UnityAction onSuccess = null, UnityAction<int,string> onFail = null )
		{
			var urlString = _rootUrl + "/";
			urlString += ( !string.IsNullOrEmpty(url) ? url + "/" : string.Empty );
			urlString += _actionUrl;
			StartCoroutine( SendRequestImmediate( urlString, jsonString, delegate(JObject json)
			{
				if( json.Property("path") != null )
				{
					string urlFile = (string)json["path"];
					StartCoroutine( SendToDownload(	urlFile, pathAsset,  onProgress, delegate (string pathFile)
					{
						Debug.Log("..after save..");
						var zipManager = new ZipManager(pathFile);
						zipManager.ExtractIt(onProgress, onSuccess);
					}
					,onFail) );
				}
				else
				{
					JArray jArr = (JArray)json["list_path"];
					StartCoroutine( SendToDownload(	jArr, pathAsset,  onProgress, onSuccess, onFail));
				}
				
			}, onFail ) );
		}

		/// <summary>
		/// Skips the API lookup and downloads the given URL directly, then extracts it like the
		/// single-path branch of DownloadAsset.
		/// </summary>
		public void DownloadAssetByUrl( string url, string pathAsset, UnityAction<float, string> onProgress = null, UnityAction onSuccess = null, UnityAction<int,string> onFail = null )
		{
			StartCoroutine( SendToDownload(	url, pathAsset,  onProgress, delegate (string pathFile)
				{
					Debug.Log("..after save..");
					var zipManager = new ZipManager(pathFile);
					zipManager.ExtractIt(onProgress, onSuccess);
				}
				,onFail));
		}

		// FOR UPLOAD
		public void UploadAsset( string url, string jsonString, UploadFile upFile, UnityAction<JObject> onSuccess = null, UnityAction<int, string> onFail = null )
		{
			var urlString = _rootUrl + "/";
			urlString += ( !string.IsNullOrEmpty(url) ? url + "/" : string.Empty );
			urlString += _actionUrl;
			StartCoroutine( SendToUpload( urlString, jsonString, upFile, onSuccess, onFail ) );
		}

		public void UploadAsset( string url, string jsonString, List<UploadFile> listFiles, UnityAction<JObject> onSuccess = null, UnityAction<int, string> onFail = null )
		{
			var urlString = _rootUrl + "/";
			urlString += ( !string.IsNullOrEmpty(url) ? url + "/" : string.Empty );
			urlString += _actionUrl;
			StartCoroutine( SendToUpload( urlString, jsonString, listFiles, onSuccess, onFail ) );
		}

		#endregion

		#region OTHER_FUNCTION

		/// <summary>
		/// With no JSON the request stays a GET, and with JSON it becomes a POST form. Unencrypted,
		/// each top-level property becomes its own field and array items repeat under a [] suffix:
		/// {"id":"7","tags":["a","b"]} posts id=7, tags[]=a and tags[]=b. A nested object is posted
		/// as its JSON text.
		/// </summary>
		private IEnumerator SendRequestImmediate(string url, string jsonString = null, UnityAction<JObject> onComplete = null, UnityAction<int, string> onError = null)
		{
			// Waiting for the end of the frame means the request never starts in the same frame as
			// the call.
			yield return new WaitForEndOfFrame();

			UnityWebRequest www = UnityWebRequest.Get(url);

			if (jsonString != null)
			{
				WWWForm form = new WWWForm();

				if( EncryptData )
				{
					string sendstr = jsonString;

					if(EncryptData)
					{
						byte[] encrytedString = Encrypt(jsonString);
						sendstr = System.Convert.ToBase64String(encrytedString); // first to bytes, then to base-64                 
					}
					form.AddField("data",sendstr);
				}
				else
				{
					JObject jsonObj = JObject.Parse(jsonString);
					
					foreach(KeyValuePair<string,JToken> item in jsonObj)
					{
						if( item.Value.Type != JTokenType.Array )
						{
							form.AddField(item.Key,item.Value.ToString());
						}
						else
						{
							string keyArr = item.Key+"[]";
							foreach( JToken elemVal in item.Value )
							{
								form.AddField(keyArr,elemVal.ToString());
							}
						}
					}

				}

				//PostApi
				www = UnityWebRequest.Post( url, form);
			}			

			yield return www.Send();

			// It returns true if any problems detected: 
			// Error while connecting to server
			// Failed to send HTTP request 
			// Error whisle receiving data
			if (www.isError || www.responseCode >= 400)
			{	
				// Connection errors and any status of 400 or more are all reported as code 9999
				// with the request's error text, and the body is not read.
				if (onError != null)
					onError.Invoke(9999, www.error);			   

				yield break;
			}

			// THIS IS THE RESPONSE OF THE REQUEST
			string decrypted = www.downloadHandler.text;

			// Unescaping and trimming double quotes lets a reply that is a quoted JSON string
			// reduce to bare base64 text. Text that is not valid base64 makes FromBase64String
			// throw inside the coroutine.
			if( EncryptData )
			{
				decrypted = Regex.Unescape(decrypted).Trim('"');
				decrypted = Decrypt(System.Convert.FromBase64String(decrypted));
			}


			// An empty body, whether it arrived empty or decrypted to nothing, is reported as code
			// -1 and not parsed.
			if (string.IsNullOrEmpty(decrypted))
			{
				if (onError != null)
					onError.Invoke(-1, "SendRequestImmediate returned no body text.");

				yield break;
			}

			// if no problems then convert DATA into linq.JObject then PARSE it
			JObject json = JObject.Parse(decrypted);

			// The envelope must hold a boolean Success. On success, Data is cast to JObject for
			// the callback. On failure, Error such as "#2003" gives the code 2003 once the hash is
			// removed, and the full string picks the default text. A string Data value replaces
			// that text. With no onError, a failure is silently ignored.
			bool stat = (bool)json["Success"];
			if( stat )
			{
				if (onComplete != null)
					onComplete.Invoke((JObject)json["Data"]);
			}
			else if (onError != null) 
			{
				Debug.Log("Error");
				string codeerr = (string)json["Error"];
				int realCode = int.Parse(codeerr.Replace("#", string.Empty));
				string errmsg = APIError.GetMessage(codeerr);


				JToken dataerror = json["Data"];

				if (dataerror.Type == JTokenType.String)
				{
					errmsg = (string)json["Data"];
				}

				onError.Invoke(realCode, errmsg);
			}
		}

		/// <summary>
		/// Saves under pathAsset using the last segment of the URL as the file name, so
		/// .../files/book12.zip becomes pathAsset/book12.zip. It then passes that path to
		/// onComplete.
		/// </summary>
		private IEnumerator SendToDownload( string urlFile, string pathAsset, UnityAction<float, string> onProgress = null, UnityAction<string> onComplete = null, UnityAction<int, string> onError = null )
		{
			yield return new WaitForEndOfFrame();

			Debug.Log("path download\n"+urlFile);

			// save file
			string path = Path.Combine(pathAsset, Path.GetFileName(urlFile));

			UnityWebRequest www = UnityWebRequest.Get(urlFile);
			// Send is started without yielding on it, so SetProgress can poll downloadProgress
			// while WaitUntil waits for completion.
			www.Send();

			if(onProgress != null) 
			{
				StartCoroutine(SetProgress(onProgress, www, "Download Game Data..."));
				
			}

			yield return new WaitUntil( () => www.isDone  );

			if(www.isError || www.responseCode >= 400)
			{			
				Debug.LogError(www.error);
				if (onError != null) onError.Invoke( 9999, www.error );
				yield return false;
			}
			else
			{
				Debug.Log("SUCCESS DOWNLOAD");

				// result is bytes array download
				yield return StartCoroutine( SaveFile( www.downloadHandler.data, path ) );
				// SaveFile only logs write failures, so onComplete still receives the path after a
				// write that failed.
				yield return new WaitForSeconds(.2f);
				if( onComplete != null ) onComplete.Invoke(path);
			}
		}

		/// <summary>
		/// Downloads each entry in order. Each entry needs a path URL and a save_to subfolder, and
		/// may give a name that overrides the file name taken from the URL. Progress adds half a
		/// step when a request starts and half when its file is saved, divided by the entry count:
		/// with 4 entries, the first file reports 0.125, then 0.25.
		/// </summary>
		private IEnumerator SendToDownload( JArray jsonPath, string pathAsset, UnityAction<float, string> onProgress = null, UnityAction onComplete = null, UnityAction<int, string> onError = null )
		{
			yield return new WaitForEndOfFrame();
			float progress = 0f;
			// An empty list never divides by this count and goes straight to onComplete.
			float maxProgress = jsonPath.Count;

			foreach( JObject jsonUrl in jsonPath )
			{
				string url = (string)jsonUrl["path"];
				
				// save file
				string name = Path.GetFileName(url);
				if(!string.IsNullOrEmpty((string)jsonUrl["name"]))
				{
					name = (string)jsonUrl["name"];
				}
				string saveTo = Path.Combine( (string)jsonUrl["save_to"], name );
				string savepath = Path.Combine(pathAsset, saveTo);

				// A resolved path outside pathAsset, such as one from a save_to of "../other", is
				// skipped with a warning and adds no progress. The final reported fraction then
				// stays below 1.
				if( !IsInsideFolder(pathAsset, savepath) )
				{
					Debug.LogWarning("Skipped download outside asset folder: " + saveTo);
					continue;
				}

				Debug.Log("Dwonload from : "+url);

				UnityWebRequest www = UnityWebRequest.Get(url);
				www.Send();
				progress += 0.5f;
				if(onProgress != null) onProgress.Invoke(progress/maxProgress,"download home asset...");

				yield return new WaitUntil( () => www.isDone  );

				if(www.isError || www.responseCode >= 400)
				{			
					// The first failed file stops the loop with code 9999. Files already saved
					// stay on disk, and onComplete is not called.
					if (onError != null) onError.Invoke( 9999, www.error );
					yield break;
				}

				yield return StartCoroutine( SaveFile( www.downloadHandler.data, savepath ) );
				progress += 0.5f;
				if(onProgress != null) onProgress.Invoke(progress/maxProgress,"download home asset...");
			}

			Debug.Log("SUCCESS DOWNLOAD");
			yield return new WaitForSeconds(.2f);
			if( onComplete != null ) onComplete.Invoke();
		}

		// FOR UPLOAD FILE
		private IEnumerator SendToUpload( string url, string jsonString, UploadFile upFile, UnityAction<JObject> onComplete = null, UnityAction<int, string> onError = null )
		{
			yield return new WaitForEndOfFrame();

			// Upload forms are never encrypted, whatever EncryptData says. Each top-level JSON
			// property is posted as its text, with arrays posted as JSON text, and the file goes
			// in a binary field named data under its FullNameFile.
			WWWForm form = new WWWForm();

			JObject jsonObj = JObject.Parse(jsonString);

			foreach(KeyValuePair<string,JToken> item in jsonObj)
			{
				form.AddField(item.Key,item.Value.ToString());
			}

			// This check runs after parsing, so malformed JSON throws before a missing file can be
			// reported as code -1.
			if( upFile == null )
			{
				if (onError != null) onError.Invoke( -1, "ERROR :: No files to upload" );
				yield break;
			}
			form.AddBinaryData("data", upFile.Bytes, upFile.FullNameFile);

			UnityWebRequest www = UnityWebRequest.Post( url, form);

			yield return www.Send();

			if (www.isError || www.responseCode >= 400)
			{	
				if (onError != null)
					onError.Invoke(9999, www.error);			   
				yield break;
			}

			// THIS IS THE RESPONSE OF THE REQUEST
			string decrypted = www.downloadHandler.text;

			// The reply is decrypted and parsed exactly as in SendRequestImmediate.
			if( EncryptData )
			{
				decrypted = Regex.Unescape(decrypted).Trim('"');
				decrypted = Decrypt(System.Convert.FromBase64String(decrypted));
			}
			if (string.IsNullOrEmpty(decrypted))
			{
				if (onError != null)
					onError.Invoke(-1, "SendRequestImmediate returned no body text.");

				yield break;
			}

			// if no problems then convert DATA into linq.JObject then PARSE it
			JObject json = JObject.Parse(decrypted);

			bool stat = (bool)json["Success"];
			if( stat )
			{
				if (onComplete != null)
					onComplete.Invoke((JObject)json["Data"]);
			}
			else if (onError != null) 
			{
				Debug.Log("Error");
				string codeerr = (string)json["Error"];
				int realCode = int.Parse(codeerr.Replace("#", string.Empty));
				string errmsg = APIError.GetMessage(codeerr);


				JToken dataerror = json["Data"];

				if (dataerror.Type == JTokenType.String)
				{
					errmsg = (string)json["Data"];
				}

				onError.Invoke(realCode, errmsg);
			}
		}

		/// <summary>
		/// Each non-null file is posted under data[KeySend]: KeySend "cover" gives data[cover].
		/// Files left with the default empty key all share the field name data[]. A null list is
		/// reported as -1, while null entries are skipped.
		/// </summary>
		private IEnumerator SendToUpload( string url, string jsonString, List<UploadFile> listFiles, UnityAction<JObject> onComplete = null, UnityAction<int, string> onError = null )
		{
			yield return new WaitForEndOfFrame();

			WWWForm form = new WWWForm();

			JObject jsonObj = JObject.Parse(jsonString);

			foreach(KeyValuePair<string,JToken> item in jsonObj)
			{
				form.AddField(item.Key,item.Value.ToString());
			}

			if( listFiles == null )
			{
				if (onError != null) onError.Invoke( -1, "ERROR :: No files to upload" );
				yield break;
			}

			foreach( UploadFile upFile in listFiles )
			{
				if( upFile == null ) continue;
				form.AddBinaryData("data["+upFile.KeySend+"]", upFile.Bytes, upFile.FullNameFile);
			}

			UnityWebRequest www = UnityWebRequest.Post( url, form);

			yield return www.Send();

			if (www.isError || www.responseCode >= 400)
			{	
				if (onError != null)
					onError.Invoke(9999, www.error);			   
				yield break;
			}

			// THIS IS THE RESPONSE OF THE REQUEST
			string decrypted = www.downloadHandler.text;

			if( EncryptData )
			{
				decrypted = Regex.Unescape(decrypted).Trim('"');
				decrypted = Decrypt(System.Convert.FromBase64String(decrypted));
			}
			if (string.IsNullOrEmpty(decrypted))
			{
				if (onError != null)
					onError.Invoke(-1, "SendRequestImmediate returned no body text.");

				yield break;
			}

			// if no problems then convert DATA into linq.JObject then PARSE it
			JObject json = JObject.Parse(decrypted);

			bool stat = (bool)json["Success"];
			if( stat )
			{
				if (onComplete != null)
					onComplete.Invoke((JObject)json["Data"]);
			}
			else if (onError != null) 
			{
				Debug.Log("Error");
				string codeerr = (string)json["Error"];
				int realCode = int.Parse(codeerr.Replace("#", string.Empty));
				string errmsg = APIError.GetMessage(codeerr);


				JToken dataerror = json["Data"];

				if (dataerror.Type == JTokenType.String)
				{
					errmsg = (string)json["Data"];
				}

				onError.Invoke(realCode, errmsg);
			}
		}


		/// <summary>
		/// Resolves both paths to absolute form, which expands any ".." segments. A separator is
		/// appended to the root so a sibling such as /game/assets2 is not taken as inside
		/// /game/assets. The comparison is ordinal, so it is case-sensitive, and an empty base
		/// folder means the current directory.
		/// </summary>
		private static bool IsInsideFolder(string baseFolder, string path)
		{
			string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
			root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(path);
			return full.StartsWith(root, StringComparison.Ordinal);
		}

		// save downloaded file
		private IEnumerator SaveFile(byte[] data, string path)
		{
			// Creates missing parent folders first. Write errors are caught and only logged, so
			// the coroutine always ends normally and callers cannot tell a failed save from a good
			// one.
			if (!Directory.Exists(Path.GetDirectoryName(path)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
			}

			try 
			{
				File.WriteAllBytes(path,data);
				Debug.Log("Saved Data to: " + path.Replace("/", "\\"));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("Failed To Save Data to: " + path.Replace("/", "\\"));
				Debug.LogWarning("Error: " + e.Message);
			}

			yield return new WaitForEndOfFrame();
		}

		/// <summary>
		/// SET PROGRESS TO UI SCRIPT
		/// </summary>
		IEnumerator SetProgress(UnityAction<float, string> func, UnityWebRequest www, string message, float maxProgress = 0f, float contProgress = 0f, System.Action<float> thisProgress = null)
		{
			// Reports progress about every 0.1 seconds by starting a fresh copy of itself until
			// the request is done. The copy is not yielded on, so the caller never waits for it.
			// With maxProgress above zero, the download's progress is added to contProgress and
			// divided by maxProgress: 1 + 0.5 over 3 gives 0.5. The result is capped at 1.
			yield return new WaitUntil( () => www != null );

			float progress = www.downloadProgress;

			if(maxProgress > 0f) 
			{
				contProgress += www.downloadProgress;
				progress = contProgress/ maxProgress;
			}

			if(progress > 1f) 
			{
				progress = 1f;
			} 

			// thisProgress receives contProgress, the running sum, not the reported fraction.
			if(thisProgress != null) thisProgress.Invoke(contProgress);

			func.Invoke(progress, message);

			yield return new WaitForSeconds(0.1f);

			if(!www.isDone)  
			{
				StartCoroutine(SetProgress( func, www, message, maxProgress, contProgress, thisProgress));

			} 
			else 
			{
				yield return new WaitForEndOfFrame();
			}
		}


		/// <summary>
		/// Writes the text as UTF-8 through a Rijndael encryptor with a 256-bit block and zero
		/// padding, and returns the raw ciphertext, which callers base64-encode. Zero padding fills
		/// the last block, so a 40-byte message encrypts to 64 bytes.
		/// </summary>
		public static byte[] Encrypt(string text)
		{
			byte[] encrypted;

			using (RijndaelManaged rij = new RijndaelManaged())
			{
				rij.BlockSize = 256;
				rij.Padding = PaddingMode.Zeros;
				rij.Key = Encoding.ASCII.GetBytes(EncryptKey);
				rij.IV = Encoding.ASCII.GetBytes(EncryptIv);
				var encryptor = rij.CreateEncryptor(rij.Key, rij.IV);

				using (MemoryStream msEncrypt = new MemoryStream())
				{
					using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
					{
						// Write all data to the stream.
						using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
						{
							swEncrypt.Write(text);
						}
						// Read after the writer is disposed, which also closes the crypto stream
						// and flushes the final padded block. MemoryStream.ToArray still works on
						// a closed stream.
						encrypted = msEncrypt.ToArray();
					}
				}
			}

			return encrypted;
		}

		/// <summary>
		/// Uses the same key, IV and block size as Encrypt but with PaddingMode.None, so the cipher
		/// strips no padding bytes and they stay at the end of the returned text. The input length
		/// must be a multiple of 32 bytes.
		/// </summary>
		public static string Decrypt(byte[] bytes)
		{
			string plaintext;

			using (RijndaelManaged rij = new RijndaelManaged())
			{
				rij.BlockSize = 256;
				rij.Padding = PaddingMode.None;
				rij.Key = Encoding.ASCII.GetBytes(EncryptKey);
				rij.IV = Encoding.ASCII.GetBytes(EncryptIv);
				var decryptor = rij.CreateDecryptor(rij.Key, rij.IV);

				using (MemoryStream msDecrypt = new MemoryStream(bytes))
				{
					using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
					{
						// Read the decrypted bytes from the decrypting stream
						// and place them in a string.
						using (StreamReader srDecrypt = new StreamReader(csDecrypt))
						{
							plaintext =  srDecrypt.ReadToEnd();
						}
					}
				}
			}

			return plaintext;
		}

		/// <summary>
		/// Returns the SHA-1 digest of the ASCII bytes as 40 lowercase hex characters: "abc" gives
		/// a9993e364706816aba3e25717850c26c9cd0d89d. Characters outside ASCII become '?' before
		/// hashing.
		/// </summary>
		public static string GetHash(string input)
		{
			using (SHA1 sha1Hash = SHA1.Create())
			{
				//From String to byte array
				byte[] sourceBytes = Encoding.ASCII.GetBytes(input);
				byte[] hashBytes = sha1Hash.ComputeHash(sourceBytes);
				return BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToLowerInvariant();
			}
		}

		#endregion
		#region IENUM_METHOD

		#endregion


	}

}

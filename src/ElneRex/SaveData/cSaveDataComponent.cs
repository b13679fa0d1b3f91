using UnityEngine;
using System;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace ElneRex.SaveData
{
	/// <summary>
	/// This class handles the loading and saving of data.
	/// You must inherit from this class and implement the abstract functions from creating a custom save data class
	/// before the object can be used.
	/// </summary>
	public abstract class cSaveDataComponent : MonoBehaviour
	{
		public enum eDataSyncType
		{
			NO_SYNC,							// This is data that we do not need to sync as the other player(s) do not need to know it. (Such as money) 
			SERIALIZE_WHOLE_CLASS,				// Serialize all the data in the save data class so it can be sent to other players. eg. The player's current state (such as their health)
			MANUALLY_SELECT_DATA,				// Want to manually send and get data for the other player(s)? Use this. (Such as elo for multiplayer games)
		};

		public enum eDataSyncReceivedAction
		{
			IGNORE,								// Ignore this data, it will never be used in game
			REPLACE_DATA_IMMEDIATLY,			// Copy the downloaded data straight onto this player's save data
			REPLACE_DATA_WHEN_REQUESTED,		// Copy the downloaded data to this player's save data when it is needed.
		};


		/// <summary>
		/// Inherit from this to create your own save data class
		/// </summary>
		[System.SerializableAttribute()]
		public class cSaveData
		{
	        public static T DeepClone<T>(T obj)
	        {
	            using (var ms = new MemoryStream())
	            {
	                var formatter = new BinaryFormatter();
	                formatter.Serialize(ms, obj);
	                // The stream is rewound so Deserialize reads from the first byte written.
	                // Every object in the graph must be serializable.
	                ms.Position = 0;

	                return (T) formatter.Deserialize(ms);
	            }
	        }
		}

		/// <summary>
		/// 256 bits is a 32-byte key, and 16 bytes is the AES block size used for the IV.
		/// </summary>
		private const int keySize = 256;
		private const int ivSize = 16;

		private void Awake()
		{
			if(Main.SaveDataManager != null)
			{
				// The component survives scene loads only when a save manager exists.
				DontDestroyOnLoad(gameObject);
			}
		}
	

		protected cSaveData m_SaveData = null;
		protected cSaveData m_DownloadedSaveData = null;
		protected bool m_HasDownloadedSaveData = false;

		public bool m_UseEncryption = false;


		/// <summary>
		/// The key to use when saving or loading the file.
		/// Can be changed during run time if the class needs to save more than one save file.
		/// </summary>
		public string m_SaveKey = string.Empty;

		public string SaveKey
		{
			get { return m_SaveKey; }
		}

		public cSaveData SaveData
		{
			get { return m_SaveData; }
			set { m_SaveData = value; }
		}

		public cSaveData DownloadedSaveData
		{
			get { return m_DownloadedSaveData; }
			set { m_DownloadedSaveData = value; }
		}

		
		/// <summary>
		/// This function called before the Save function called.
		/// Ensure the SaveData exists and is up to date with the latest information
		/// </summary>
		protected virtual void BeforeSave()
		{

		}

		/// <summary>
		/// This function is called after the file has been saved
		/// </summary>
		protected virtual void AfterSave()
		{

		}

		/// <summary>
		/// This function is called before the save file is loaded
		/// </summary>
		protected virtual void BeforeLoad()
		{

		}

		/// <summary>
		/// This function is called after the SaveData variable
		/// has become populated from the save file.
		/// Use this to set the loaded state of the entity.
		/// SaveData is of the type from the constructor.
		/// Use as such:
		/// MyAttribute = ((cMySaveDataInheritanceClass)m_SaveData).myAttribute;
		/// </summary>
		public virtual void AfterLoad()
		{

		}

		/// <summary>
		/// This function is called before the file is deleted.
		/// </summary>
		protected virtual void BeforeDelete()
		{

		}

		/// <summary>
		/// This function is called after the file is deleted
		/// </summary>
		protected virtual void AfterDelete()
		{

		}


		
		/// <summary>
		/// Save the save data of the save data member variable.
		/// </summary>
		/// <param name="filename">The name of the file to store.</param>
		public void SaveFile (string fileName)
		{
	
		
			string path = FatApp.ReliablePersistentDataPath;
			BeforeSave();

			//it is very important to create a binaryformatter object every time, not just once per session.
		
			if(m_UseEncryption)
			{
				using(FileStream fs = File.Create(path+"/"+fileName))
				{
					// The decoded game ID is used directly as the AES key, so it must decode to
					// 16, 24 or 32 bytes or creating the encryptor throws. The same ID must be
					// available at load time, or the file cannot be read back.
					byte[] key = Convert.FromBase64String(FatApp.GetUniqueGameID());

					// The CryptoStream must be disposed before the FileStream. Disposing it writes
					// the final padded block, and the file is unreadable without that block.
					using(CryptoStream cs = CreateEncryptionStream(key, fs))
					{
						BinaryFormatter formatter = new BinaryFormatter();
						formatter.Serialize(cs, SaveData);
					}
					fs.Close();
				}
			}
			else
			{
				BinaryFormatter formatter = new BinaryFormatter ();

				using(FileStream fs = File.Create(path+"/"+fileName))
				{
					formatter.Serialize(fs, SaveData);	
				}
			}
			
			AfterSave();
		}

		/// <summary>
		/// Replace a given file with the name replacementFileName with the name of fileName at the default save location
		/// </summary>
		/// <param name="fileName">The name of the file to replace</param>
		/// <param name="replacementFileName">The name of the file that's going to replace fileName</param>
		public void ReplaceFile(string fileName, string replacementFileName)
		{
			string path;
			// The file may sit in another data directory found by the manager. Errors deleting it
			// there are ignored, and the move below still goes ahead.
			if(cSaveDataManager.TryGetDataPathForExistingFile(fileName, out path))
			{
				try 
				{
				  File.Delete(path+"/"+fileName);
				}
				catch (System.UnauthorizedAccessException e) 
				{ 
				}
				catch (System.IO.IOException e) 
				{ 
				}
			}

			string DestinationPath = FatApp.ReliablePersistentDataPath + "/" + fileName;
			string sourcePath = FatApp.ReliablePersistentDataPath + "/" + replacementFileName;

			// File.Move throws if the destination exists, so any file at the reliable path is
			// removed first. Move also throws if the replacement file is missing.
			if(System.IO.File.Exists(DestinationPath))
			{
				System.IO.File.Delete(DestinationPath);
			}

			File.Move(sourcePath, DestinationPath);
		}

		/// <summary>
		/// Loads the specified file's data into the save data of the save data member variable.
		/// If the file can not be loaded the save data is left unchanged.
		/// </summary>
		/// <param name="filename">The path to where the file is </param>
		public void LoadFile (string dataPath, string fileName)
		{

			BeforeLoad();

			//it is very important to create a binaryformatter object every time, not just once per session.
			try
			{
				if(m_UseEncryption)
				{
					using(FileStream fs = File.Open(dataPath+"/"+fileName, FileMode.Open))
					{
						

						// The key must match the one used in SaveFile. With a different key the
						// padding check or Deserialize throws, and the catch below leaves SaveData
						// unchanged.
						byte[] key = Convert.FromBase64String(FatApp.GetUniqueGameID());
						using(CryptoStream cs = CreateDecryptionStream(key, fs))
						{
							BinaryFormatter binaryFormatter = new BinaryFormatter ();
							object loadedData = binaryFormatter.Deserialize(cs);
							ObjectToSaveData(loadedData);
				
							fs.Close();
						}

						
					}
				}
				else
				{
				

					using(FileStream fs = File.Open(dataPath+"/"+fileName, FileMode.Open))
					{
						BinaryFormatter binaryFormatter = new BinaryFormatter ();
						
						object deserializedObject = binaryFormatter.Deserialize(fs);
						ObjectToSaveData(deserializedObject);
					}
					
				
				}
				
				
				
			}
			catch
			{
			}
		
		}

		/// <summary>
		/// Deletes the specified file from the disk
		/// </summary>
		/// <param name="fileName">The file to delete</param>
		public void DeleteFile(string fileName)
		{
			BeforeDelete();

			string path;
			if(cSaveDataManager.TryGetDataPathForExistingFile(fileName, out path))
			{
				try 
				{
				  File.Delete(path+"/"+fileName);
				}
				catch (System.UnauthorizedAccessException e) 
				{ 
				}
				catch (System.IO.IOException e) 
				{ 
				}
			}

			string reliablePath = FatApp.ReliablePersistentDataPath;
			// File.Delete does not throw when the file is absent, but other IO errors propagate
			// here and AfterDelete is then skipped.
			File.Delete(reliablePath+"/"+fileName);
		
			
			AfterDelete();
		}



		/// <summary>
		/// Serializes an object is easy to send across a network
		/// </summary>
		/// <returns>The object serialized into a base 64 string. Null on failure.</returns>
		/// <param name="o">The object to serialize</param>
		protected string SerializeObjectToString(object o)
		{
			// IsSerializable checks only the top-level type. A non-serializable field still makes
			// Serialize throw, and a null o throws before this check.
			if(!o.GetType().IsSerializable)
			{
				return null;
			}

			using(MemoryStream mem = new MemoryStream())
			{
				BinaryFormatter  formatter = new BinaryFormatter ();
				formatter.Serialize(mem, o); //serialize it to the fileStream
				return System.Convert.ToBase64String(mem.ToArray());
			}
		}

		/// <summary>
		/// Deserializes an object previously serialized with SerializeObjectToString(o)
		/// </summary>
		/// <returns>The object from string.</returns>
		/// <param name="str">String to deserialize</param>
		protected object DeserializeObjectFromString(string str)
		{
			// Input that is not valid base64 throws FormatException and is not caught.
			byte[] b64 = System.Convert.FromBase64String(str);
			
			using(MemoryStream mem = new MemoryStream(b64))
			{
				BinaryFormatter  formatter = new BinaryFormatter ();
				return formatter.Deserialize(mem);
			
			}
		}
	
		public abstract void ObjectToSaveData(object obj);

		public string GetXMLSerialisationString()
		{
			return "Can't get xml serialsation in non editor builds";


		}

		private CryptoStream CreateEncryptionStream(byte [] key, Stream outputStream)
		{
			// 16 bytes matches the AES block size. A fresh random IV is made on every save, so
			// saving the same data twice gives different files.
			byte[] iv = new byte[ivSize];
			RNGCryptoServiceProvider rngCsp = new RNGCryptoServiceProvider();
			rngCsp.GetNonZeroBytes(iv);
			
			// The IV is written unencrypted at the start of the file. CreateDecryptionStream reads
			// exactly these 16 bytes back before decrypting, so the two layouts must stay in step.
			outputStream.Write(iv, 0, iv.Length);

			AesManaged aes = new AesManaged();
			aes.KeySize = keySize;
			
			
			CryptoStream encryptStream = new CryptoStream(outputStream, aes.CreateEncryptor(key, iv), CryptoStreamMode.Write);
			return encryptStream;
		}

		private CryptoStream CreateDecryptionStream(byte[] key, Stream inputStream)
		{
			byte[] iv = new byte[ivSize];

			// A file shorter than 16 bytes fails here, before any decryption is tried.
			if(inputStream.Read(iv, 0, iv.Length) != iv.Length)
			{
				throw new ApplicationException("Failed to read IV from stream.");
			}



			AesManaged aes = new AesManaged();
			aes.KeySize = keySize;
			
			CryptoStream decryptionStream = new CryptoStream(inputStream, aes.CreateDecryptor(key, iv), CryptoStreamMode.Read);
			return decryptionStream;
		}
	}
}

/*
 * Saves and loads XML documents and string-to-int tables, DES-encrypted when
 * Configuration.USE_ENCRYPTED_SAVE is true. Each pair of methods must agree on that flag, because
 * encrypted bytes read back unencrypted will not parse. Most failures are logged through Logging
 * and swallowed. A load then returns an empty document or a partly filled dictionary instead of
 * throwing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GarroTix.Core
{
	public class CryptoHelper
	{
		#region singleton initialization
		/// <summary>
		/// Created on first access to Instance. The public constructor also allows separate
		/// instances that use the same key.
		/// </summary>
		private static CryptoHelper instance;
		
		public static CryptoHelper Instance
		{
			get
			{
				if(instance == null)
					instance = new CryptoHelper();
				return instance;
			}
		}
		#endregion

		/// <summary>
		/// The provider's defaults are CBC mode with PKCS7 padding, and the Load methods rely on
		/// the same settings.
		/// </summary>
		private DESCryptoServiceProvider crypter = new DESCryptoServiceProvider();

		public CryptoHelper()
		{
			//Set up Crypt keys
			crypter.Key = ASCIIEncoding.ASCII.GetBytes("KEY_HERE");
			crypter.IV = ASCIIEncoding.ASCII.GetBytes("IV_HERE_");
		}
		
		public void Save(XmlDocument doc, MemoryStream slots)
		{
			if (Configuration.USE_ENCRYPTED_SAVE)
			{
				try
				{
					// Rewinding and truncating makes the new document replace the previous
					// contents, instead of overwriting only part of them.
					slots.Seek(0, SeekOrigin.Begin);
					slots.SetLength(0);
					//Creating a encrypting stream...
					CryptoStream encStream = new CryptoStream(slots,
					                                          crypter.CreateEncryptor(), CryptoStreamMode.Write);
					//and passing it to document.Save
					doc.Save(encStream);
					// Writes the last padded block. Without it, the end of the document would be
					// missing and decryption would fail.
					encStream.FlushFinalBlock();
				}
				catch (Exception e)
				{
					UnityEngine.Debug.Log ("Exception");
					Logging.Log(LogLevel.INFO, e.ToString());
				}
			}
			else
			{
				try
				{
					slots.Seek(0, SeekOrigin.Begin);
					slots.SetLength(0);
					doc.Save(slots);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.Log ("Exception");
					Logging.Log(LogLevel.INFO, e.ToString());
				}
			}
		}
		
		public XmlDocument Load(MemoryStream slots)
		{
			XmlDocument doc = new XmlDocument();

			// The encrypted branch catches errors and returns an empty XmlDocument. The plain
			// branch has no try, so parse errors reach the caller.
			if (Configuration.USE_ENCRYPTED_SAVE)
			{
				try
				{
					slots.Seek(0, SeekOrigin.Begin);
					CryptoStream encStream2 = new CryptoStream(slots,
					                                           crypter.CreateDecryptor(),
					                                           CryptoStreamMode.Read);
					doc.Load(encStream2);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.Log ("Exception = " + e.ToString ());
					Logging.Log(LogLevel.INFO, e.ToString());
				}
			}
			else
			{
				slots.Seek(0, SeekOrigin.Begin);
				doc.Load(slots);
			}

			return doc;
		}

		public void SavePList(Dictionary<string, int> plist, string fileName)
		{
			if (Configuration.USE_ENCRYPTED_SAVE)
			{
				try
				{
					using (FileStream file = new FileStream (fileName, FileMode.Create)) 
					{
						using (CryptoStream encStream = new CryptoStream (file, crypter.CreateEncryptor (), CryptoStreamMode.Write)) 
						{
							using (BinaryWriter binaryWriter = new BinaryWriter(encStream)) 
							{
								// The layout is an Int32 count, then a length-prefixed string and
								// an Int32 for each entry. For example, {"A":5} takes 10 bytes,
								// which PKCS7 pads to 16 when encrypted.
								binaryWriter.Write(plist.Count);

								foreach(KeyValuePair<string, int> kvp in plist)
								{
									binaryWriter.Write(kvp.Key);
									binaryWriter.Write(kvp.Value);
								}

								// Completes the final cipher block while the file is still open.
								encStream.FlushFinalBlock ();
							}
						}
					}
				} 
				catch (Exception e) 
				{
					Logging.Log (LogLevel.INFO, e.ToString ());
				}
			}
			else
			{
				try
				{
					using (FileStream file = new FileStream (fileName, FileMode.Create)) 
					{
						using (BinaryWriter binaryWriter = new BinaryWriter (file)) 
						{
							binaryWriter.Write(plist.Count);
							
							foreach(KeyValuePair<string, int> kvp in plist)
							{
								binaryWriter.Write(kvp.Key);
								binaryWriter.Write(kvp.Value);
							}
						}
					}
				} 
				catch (Exception e) 
				{
					Logging.Log (LogLevel.INFO, e.ToString ());
				}
			}
		}

		public Dictionary<string, int> LoadPList(string fileName)
		{
			Dictionary<string, int> plist = new Dictionary<string, int>();

			if (Configuration.USE_ENCRYPTED_SAVE)
			{
				try
				{
					using (FileStream file = new FileStream (fileName, FileMode.Open, FileAccess.Read)) 
					{
						using (CryptoStream encStream = new CryptoStream(file, crypter.CreateDecryptor(), CryptoStreamMode.Read))
						{
							using (BinaryReader reader = new BinaryReader(encStream))
							{
								// Reads back the layout that SavePList writes. If a read fails or
								// a key repeats, the entries read so far are kept and returned.
								int count = reader.ReadInt32();
								
								for (int i = 0; i < count; i++)
								{
									string key = reader.ReadString();
									int value = reader.ReadInt32();
									
									plist.Add(key, value);
								}
							}
						}
					}
				} 
				catch (Exception e) 
				{
					Logging.Log (LogLevel.INFO, e.ToString ());
				}
			}
			else
			{
				try
				{
					using (FileStream file = new FileStream (fileName, FileMode.Open, FileAccess.Read)) 
					{
						using (BinaryReader reader = new BinaryReader(file))
						{
							int count = reader.ReadInt32();
							
							for (int i = 0; i < count; i++)
							{
								string key = reader.ReadString();
								int value = reader.ReadInt32();
								
								plist.Add(key, value);
							}
						}
					}
				} 
				catch (Exception e) 
				{
					Logging.Log (LogLevel.INFO, e.ToString ());
				}
			}

			return plist;
		}
	}
}

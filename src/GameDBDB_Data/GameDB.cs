/*
 * Builds a database holding two phrase tables, each with a factory that ties new rows to this
 * database, fills it from a Unity text resource, and sends library log output to the Unity
 * console.
 */
using System;
using UnityEngine;
using GameDBLibrary;

namespace GameDBDB_Data
{
	public class GameDB : GameDBBase
	{

		/// <summary>
		/// Casts the table stored under the schema's name, which the constructor registers.
		/// </summary>
		public SmartPhrasesTable SmartPhrasesTable { get { return (SmartPhrasesTable)Tables[SmartPhrasesSchema.TableName];}}
		public SmartPhrases_ruTable SmartPhrases_ruTable { get { return (SmartPhrases_ruTable)Tables[SmartPhrases_ruSchema.TableName];}}


		public GameDB (string name) : base(name, "DB_Data")
		{


			Tables.Add(SmartPhrasesSchema.TableName, new SmartPhrasesTable((key) => { return new SmartPhrases(key, this);}));
			Tables.Add(SmartPhrases_ruSchema.TableName, new SmartPhrases_ruTable((key) => { return new SmartPhrases_ru(key, this);}));

			Logger = new UnityLogger();

		}
		/// <summary>
		/// Returns failures instead of throwing: an ArgumentException when no text asset loads from
		/// the path, otherwise Import's result.
		/// </summary>
		public Exception Load (string path, bool notify = true)
		{
			TextAsset textAsset = Resources.Load(path) as TextAsset;

			if (textAsset == null)
				return new ArgumentException(string.Format("Failed to load gameDB {0} at path: {1}", Name, path));

			return Import (textAsset.text, notify);
		}
		public class UnityLogger : Logger
		{
			public override void Log (string message)
			{
				UnityEngine.Debug.Log(message);
			}

			public override void LogError (string message)
			{
				UnityEngine.Debug.LogError(message);
			}

			public override void LogException (Exception e)
			{
				UnityEngine.Debug.LogException(e);	
			}
		}
	}
}

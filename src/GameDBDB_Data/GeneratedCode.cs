/*
 * Defines two parallel string-keyed tables, SmartPhrases and SmartPhrases_ru, each with a row
 * class, a static schema class and a table class. Each table passes its schema's table name and
 * the caller's row factory to TableBase, then registers two string fields, Phrase and
 * PhraseManName. Rows read those fields through RowBase.GetValue with the schema's field names and
 * convert the result to string. Lookups go through the base table's m_data and cast each stored
 * RowBase to the matching row class. The schemas also publish key constants "1" through "99".
 */
namespace GameDBDB_Data
{
	using System.Collections.Generic;
	using System.Linq;
	using GameDBLibrary;

	/// <summary>
	/// Row of the SmartPhrases table; both properties read by the field names in
	/// SmartPhrasesSchema.
	/// </summary>
	public class SmartPhrases : RowBase
	{
		private GameDB m_gameDB;

		/// <summary>
		/// The key goes to RowBase, and the GameDB reference is only stored here.
		/// </summary>
		public SmartPhrases(string key, GameDB gameDB)
			: base(key)
		{
			m_gameDB = gameDB;
		}

		/// <summary>
		/// Convert.ChangeType returns null for a null stored value and turns other IConvertible
		/// values into text, so a stored 5 reads as "5". A value that is not IConvertible throws
		/// InvalidCastException.
		/// </summary>
		public string PhraseVal
		{
			get { return (string)System.Convert.ChangeType(GetValue(SmartPhrasesSchema.FieldPhrase), typeof(string)); }
		}

		/// <summary>
		/// Works like PhraseVal, but on the PhraseManName field.
		/// </summary>
		public string PhraseManNameVal
		{
			get { return (string)System.Convert.ChangeType(GetValue(SmartPhrasesSchema.FieldPhraseManName), typeof(string)); }
		}
	}

	/// <summary>
	/// Row of the SmartPhrases_ru table, built like SmartPhrases but reading by
	/// SmartPhrases_ruSchema field names. These names are the same strings as in
	/// SmartPhrasesSchema, so the two row classes differ only in which schema they reference.
	/// </summary>
	public class SmartPhrases_ru : RowBase
	{
		private GameDB m_gameDB;

		public SmartPhrases_ru(string key, GameDB gameDB)
			: base(key)
		{
			m_gameDB = gameDB;
		}

		public string PhraseVal
		{
			get { return (string)System.Convert.ChangeType(GetValue(SmartPhrases_ruSchema.FieldPhrase), typeof(string)); }
		}

		public string PhraseManNameVal
		{
			get { return (string)System.Convert.ChangeType(GetValue(SmartPhrases_ruSchema.FieldPhraseManName), typeof(string)); }
		}
	}

	/// <summary>
	/// Names for the SmartPhrases_ru table. Only TableName differs from SmartPhrasesSchema.
	/// </summary>
	public static class SmartPhrases_ruSchema
	{
		/// <summary>
		/// This name is passed to TableBase by SmartPhrases_ruTable, so it sets which table the
		/// class stands for.
		/// </summary>
		public static string TableName = "SmartPhrases_ru";
		public static string FieldPhrase = "Phrase";
		public static string FieldPhraseManName = "PhraseManName";
		/// <summary>
		/// Key constants are strings, not numbers, and they are listed in string order ("1", "10"
		/// to "19", "2", and so on). Together they cover every integer from 1 to 99 exactly once.
		/// </summary>
		public static string Key1 = "1";
		public static string Key10 = "10";
		public static string Key11 = "11";
		public static string Key12 = "12";
		public static string Key13 = "13";
		public static string Key14 = "14";
		public static string Key15 = "15";
		public static string Key16 = "16";
		public static string Key17 = "17";
		public static string Key18 = "18";
		public static string Key19 = "19";
		public static string Key2 = "2";
		public static string Key20 = "20";
		public static string Key21 = "21";
		public static string Key22 = "22";
		public static string Key23 = "23";
		public static string Key24 = "24";
		public static string Key25 = "25";
		public static string Key26 = "26";
		public static string Key27 = "27";
		public static string Key28 = "28";
		public static string Key29 = "29";
		public static string Key3 = "3";
		public static string Key30 = "30";
		public static string Key31 = "31";
		public static string Key32 = "32";
		public static string Key33 = "33";
		public static string Key34 = "34";
		public static string Key35 = "35";
		public static string Key36 = "36";
		public static string Key37 = "37";
		public static string Key38 = "38";
		public static string Key39 = "39";
		public static string Key4 = "4";
		public static string Key40 = "40";
		public static string Key41 = "41";
		public static string Key42 = "42";
		public static string Key43 = "43";
		public static string Key44 = "44";
		public static string Key45 = "45";
		public static string Key46 = "46";
		public static string Key47 = "47";
		public static string Key48 = "48";
		public static string Key49 = "49";
		public static string Key5 = "5";
		public static string Key50 = "50";
		public static string Key51 = "51";
		public static string Key52 = "52";
		public static string Key53 = "53";
		public static string Key54 = "54";
		public static string Key55 = "55";
		public static string Key56 = "56";
		public static string Key57 = "57";
		public static string Key58 = "58";
		public static string Key59 = "59";
		public static string Key6 = "6";
		public static string Key60 = "60";
		public static string Key61 = "61";
		public static string Key62 = "62";
		public static string Key63 = "63";
		public static string Key64 = "64";
		public static string Key65 = "65";
		public static string Key66 = "66";
		public static string Key67 = "67";
		public static string Key68 = "68";
		public static string Key69 = "69";
		public static string Key7 = "7";
		public static string Key70 = "70";
		public static string Key71 = "71";
		public static string Key72 = "72";
		public static string Key73 = "73";
		public static string Key74 = "74";
		public static string Key75 = "75";
		public static string Key76 = "76";
		public static string Key77 = "77";
		public static string Key78 = "78";
		public static string Key79 = "79";
		public static string Key8 = "8";
		public static string Key80 = "80";
		public static string Key81 = "81";
		public static string Key82 = "82";
		public static string Key83 = "83";
		public static string Key84 = "84";
		public static string Key85 = "85";
		public static string Key86 = "86";
		public static string Key87 = "87";
		public static string Key88 = "88";
		public static string Key89 = "89";
		public static string Key9 = "9";
		public static string Key90 = "90";
		public static string Key91 = "91";
		public static string Key92 = "92";
		public static string Key93 = "93";
		public static string Key94 = "94";
		public static string Key95 = "95";
		public static string Key96 = "96";
		public static string Key97 = "97";
		public static string Key98 = "98";
		public static string Key99 = "99";
	}
	/// <summary>
	/// Typed view over the SmartPhrases_ru data held by TableBase.
	/// </summary>
	public class SmartPhrases_ruTable : TableBase
	{
		/// <summary>
		/// The row factory is handed to TableBase unchanged. For GetByKey and GetRows to work, the
		/// rows it produces must be SmartPhrases_ru instances.
		/// </summary>
		public SmartPhrases_ruTable(System.Func<string, RowBase> rowFactory)
			: base(SmartPhrases_ruSchema.TableName, KeyType.String, null, rowFactory)
		{
			// The constructor body runs after the base constructor returns, so these field
			// definitions are in place only once base(...) has finished. Both fields are declared
			// with FieldType.String, which matches the string conversion the row properties
			// perform.
			m_fields = new Dictionary<string, FieldBase>
						{
							{SmartPhrases_ruSchema.FieldPhrase, new FieldBase(SmartPhrases_ruSchema.FieldPhrase, FieldType.String, false, null)},
							{SmartPhrases_ruSchema.FieldPhraseManName, new FieldBase(SmartPhrases_ruSchema.FieldPhraseManName, FieldType.String, false, null)}
						};
		}

		/// <summary>
		/// The `as` cast makes this return null when the stored row is not a SmartPhrases_ru. What
		/// happens for a key that is not present depends on the m_data indexer.
		/// </summary>
		public SmartPhrases_ru GetByKey(string key)
		{
			return m_data[key] as SmartPhrases_ru;
		}

		/// <summary>
		/// Builds a new dictionary on each call, so adding or removing entries in it does not
		/// change m_data. The row objects are still the same references.
		/// </summary>
		public Dictionary<string, SmartPhrases_ru> GetRows()
		{
			// Unlike GetByKey, this is a hard cast, so a stored row of another type throws
			// InvalidCastException instead of giving null. A null value passes through as null.
			return m_data.ToDictionary(entry => entry.Key, entry => (SmartPhrases_ru)entry.Value);
		}
	}

}	// namespace GameDBDB_Data

namespace GameDBDB_Data
{
	using System.Collections.Generic;
	using System.Linq;
	using GameDBLibrary;

	/// <summary>
	/// Names for the SmartPhrases table. The field names equal those in SmartPhrases_ruSchema, and
	/// only TableName differs.
	/// </summary>
	public static class SmartPhrasesSchema
	{
		/// <summary>
		/// SmartPhrasesTable hands this name to TableBase.
		/// </summary>
		public static string TableName = "SmartPhrases";
		public static string FieldPhrase = "Phrase";
		public static string FieldPhraseManName = "PhraseManName";
		/// <summary>
		/// Same ordering and 1 to 99 coverage as the SmartPhrases_ruSchema keys, stored as strings.
		/// </summary>
		public static string Key1 = "1";
		public static string Key10 = "10";
		public static string Key11 = "11";
		public static string Key12 = "12";
		public static string Key13 = "13";
		public static string Key14 = "14";
		public static string Key15 = "15";
		public static string Key16 = "16";
		public static string Key17 = "17";
		public static string Key18 = "18";
		public static string Key19 = "19";
		public static string Key2 = "2";
		public static string Key20 = "20";
		public static string Key21 = "21";
		public static string Key22 = "22";
		public static string Key23 = "23";
		public static string Key24 = "24";
		public static string Key25 = "25";
		public static string Key26 = "26";
		public static string Key27 = "27";
		public static string Key28 = "28";
		public static string Key29 = "29";
		public static string Key3 = "3";
		public static string Key30 = "30";
		public static string Key31 = "31";
		public static string Key32 = "32";
		public static string Key33 = "33";
		public static string Key34 = "34";
		public static string Key35 = "35";
		public static string Key36 = "36";
		public static string Key37 = "37";
		public static string Key38 = "38";
		public static string Key39 = "39";
		public static string Key4 = "4";
		public static string Key40 = "40";
		public static string Key41 = "41";
		public static string Key42 = "42";
		public static string Key43 = "43";
		public static string Key44 = "44";
		public static string Key45 = "45";
		public static string Key46 = "46";
		public static string Key47 = "47";
		public static string Key48 = "48";
		public static string Key49 = "49";
		public static string Key5 = "5";
		public static string Key50 = "50";
		public static string Key51 = "51";
		public static string Key52 = "52";
		public static string Key53 = "53";
		public static string Key54 = "54";
		public static string Key55 = "55";
		public static string Key56 = "56";
		public static string Key57 = "57";
		public static string Key58 = "58";
		public static string Key59 = "59";
		public static string Key6 = "6";
		public static string Key60 = "60";
		public static string Key61 = "61";
		public static string Key62 = "62";
		public static string Key63 = "63";
		public static string Key64 = "64";
		public static string Key65 = "65";
		public static string Key66 = "66";
		public static string Key67 = "67";
		public static string Key68 = "68";
		public static string Key69 = "69";
		public static string Key7 = "7";
		public static string Key70 = "70";
		public static string Key71 = "71";
		public static string Key72 = "72";
		public static string Key73 = "73";
		public static string Key74 = "74";
		public static string Key75 = "75";
		public static string Key76 = "76";
		public static string Key77 = "77";
		public static string Key78 = "78";
		public static string Key79 = "79";
		public static string Key8 = "8";
		public static string Key80 = "80";
		public static string Key81 = "81";
		public static string Key82 = "82";
		public static string Key83 = "83";
		public static string Key84 = "84";
		public static string Key85 = "85";
		public static string Key86 = "86";
		public static string Key87 = "87";
		public static string Key88 = "88";
		public static string Key89 = "89";
		public static string Key9 = "9";
		public static string Key90 = "90";
		public static string Key91 = "91";
		public static string Key92 = "92";
		public static string Key93 = "93";
		public static string Key94 = "94";
		public static string Key95 = "95";
		public static string Key96 = "96";
		public static string Key97 = "97";
		public static string Key98 = "98";
		public static string Key99 = "99";
	}
	/// <summary>
	/// Typed view over the SmartPhrases data held by TableBase, mirroring SmartPhrases_ruTable.
	/// </summary>
	public class SmartPhrasesTable : TableBase
	{
		/// <summary>
		/// Rows created by the factory must be SmartPhrases for the typed accessors below to return
		/// them.
		/// </summary>
		public SmartPhrasesTable(System.Func<string, RowBase> rowFactory)
			: base(SmartPhrasesSchema.TableName, KeyType.String, null, rowFactory)
		{
			// Set after the base constructor, as in SmartPhrases_ruTable, with the same two string
			// fields under this schema's names.
			m_fields = new Dictionary<string, FieldBase>
						{
							{SmartPhrasesSchema.FieldPhrase, new FieldBase(SmartPhrasesSchema.FieldPhrase, FieldType.String, false, null)},
							{SmartPhrasesSchema.FieldPhraseManName, new FieldBase(SmartPhrasesSchema.FieldPhraseManName, FieldType.String, false, null)}
						};
		}

		/// <summary>
		/// Returns null when the stored row is not a SmartPhrases, because of the `as` cast.
		/// </summary>
		public SmartPhrases GetByKey(string key)
		{
			return m_data[key] as SmartPhrases;
		}

		/// <summary>
		/// Copies m_data into a new dictionary and hard-casts each value to SmartPhrases. One row
		/// of another type makes the whole call throw InvalidCastException.
		/// </summary>
		public Dictionary<string, SmartPhrases> GetRows()
		{
			return m_data.ToDictionary(entry => entry.Key, entry => (SmartPhrases)entry.Value);
		}
	}

}	// namespace GameDBDB_Data

/*
 * Holds a character's type name and its clothes as one semicolon-joined string, and converts it to
 * and from JSON with LitJson. The reading constructor falls back to "None" and an empty string
 * when a key is absent. GetRecordClothesList splits the string again and drops empty pieces.
 */
using System;
using System.Collections.Generic;


namespace TabTale.Zenmenia
{
	public class TallenorCharacterRecordData
	{
		public string	characterType		= string.Empty;
		public string	clothesContentString= string.Empty;
		
		public TallenorCharacterRecordData(){}
		
		public TallenorCharacterRecordData(string pRecordData)
		{
			LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(pRecordData);
			
			this.characterType			= ((System.Collections.IDictionary)jsonData).Contains("characterType")			?	jsonData["characterType"].GetString()	:	"None";	
			this.clothesContentString	= ((System.Collections.IDictionary)jsonData).Contains("clothesContentString")	?	jsonData["clothesContentString"].GetString()	:	string.Empty;	
		}
	
		
		public TallenorCharacterRecordData(string pType, List<string> pClothesContent)
		{
			this.characterType = pType;
			clothesContentString = string.Empty;
			
			foreach(string sWear in pClothesContent)
			{
				// Each item gets a leading separator, so ["hat","coat"] gives ";hat;coat". The
				// leading empty piece is skipped when the list is read back.
				clothesContentString += ";" + sWear;
			}
		}
		
		public string ToJsonString()
		{
			return LitJson.JsonMapper.ToJson(this);
		}
		
		public List<string> GetRecordClothesList()
		{
			List<string> rtnList = new List<string>();
			
			string[] subs = this.clothesContentString.Split(';');
			for(int i = 0 ; i < subs.Length ; i++)
			if(!string.IsNullOrEmpty(subs[i])) rtnList.Add(subs[i]);
			
			return rtnList;
		}
		
		public GameCharacterTypes GetRecordCharacterType()
		{
			// Enum.Parse throws if characterType names no member of GameCharacterTypes.
			return (GameCharacterTypes)Enum.Parse(typeof(GameCharacterTypes), characterType);
		}
	}
}

/*
 * Asset, creatable from the editor's Create menu, that holds a serialized list of language
 * settings.
 */
using UnityEngine;
using System.Collections.Generic;


	[CreateAssetMenu(menuName="TSLocalization/Test",fileName="LocalizationTest")]
	[System.Serializable]
	public class LocalizationSettings  : ScriptableObject 
	{
		public List<LanguageSetting> languageSettings=new List<LanguageSetting> ();


    
    }

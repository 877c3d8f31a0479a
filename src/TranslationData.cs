/*
 * Serializable container of translations as an array of key and value string pairs.
 */
using UnityEngine;


	[System.Serializable]
	public class TranslationData
	{
		public TranslationKeyValue[] translations;
	}

	[System.Serializable]
	public class TranslationKeyValue
	{
		public string key;
		public string value;
	}

using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager
{ 

	const string KEY = "Keys";

    // в Languages также есть список допустимых языков на которых необходимо локализовать игру

	public static bool is_ready = false;

	static TextAsset strings; // глобальная переменная, каждый экземпляр класса - одна строка, ячейка
	public static Dictionary<string, Dictionary<string, string>> languages;


	/// <summary>
	/// A missing strings resource gives an empty table, so every lookup returns "####". Duplicate
	/// keys or duplicate column names make Add throw.
	/// </summary>
	public static void Init()
	{
		// сначала загружаем файл с переводом из папки Resources, т.к. это стандртный формат
		strings = Resources.Load("strings") as TextAsset; 
		// csv загружается также как и текст, т.е. построчно
		List<Dictionary<string,object>> lines = (strings!=null)?CSVReader.Read(strings):(new List<Dictionary<string, object>>()); // парсим (открываем) csv файл
		// создаем словарь со всеми ключами и переводами - полная локализация
		languages = new Dictionary<string,Dictionary<string,string>>();
		
		for(int i=0; i<lines.Count; i++)
		{ 
			string key = lines[i][KEY].ToString().Trim();
			// если нашли коментарий в таблице перевода, то игнорируем строку, 
			// т.е. либо длина строки 0 - будет ошибка доступа к элементу массива, либо нет символа [ или ] - 
			// т.е. строка не начинается с [ и не заканчивается на ]. комментарий есть, если [first_chars]...[last_chars], т.е. обязательно есть [ в начале и ] в конце
			if (key.Length == 0 || (key[0]=='[' && key[key.Length-1]==']')) continue;

			Dictionary<string,string> lang = new Dictionary<string, string>(); // собираем новый словарь из всех ячеек таблицы, в которых хранятся ключ=перевод, для одной строки таблицы
			foreach(KeyValuePair<string, object> version in lines[i])
			{
				// пробегаемся по всем ячейкам в таблице
				if(!version.Key.Equals(KEY)) // исключая столбец с ключом
					lang.Add(version.Key.Trim(), version.Value.ToString().Trim()); // добавляем в новый промежуточный словарь пару ключ = перевод одной строки
				
			}
			languages.Add(key, lang); // добавляем в глобальный новый словарь ключ и промежуточный, т.е. перевод
		}
		// Set only after a full parse, so a failed Init is retried on the next lookup.
		is_ready = true;

	}
		
	public static string GetString(string key)
	{
		if(!is_ready) Init();
		
		if (languages.ContainsKey(key))
		{
			if(languages[key].ContainsKey(Languages.GetLanguageName()))
			{
                return languages[key][Languages.GetLanguageName()];
			}
			
			Debug.Log("WARNING: Does not exist '"+Languages.GetLanguageName()+"' string for key '"+key+"'.");
			// Falls back to the English column; a row without that column makes this lookup throw.
			return languages[key]["English"];
		}

		Debug.Log("WARNING: Does not exist key '"+key+"'.");
		return "####";
	}



}

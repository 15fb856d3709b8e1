/*
 * Saves and loads SaveData as a little-endian binary file: a header int, the ranking count, each
 * ranking value, then level and exp. Load returns a fresh SaveData when the file is missing, the
 * header differs, the count is out of range or the data ends early, so callers always get an
 * object.
 */
using System;
using UnityEngine;
using System.IO;

/// セーブロード処理クラス
public class SaveLoad
{
	/// セーブファイルのパス
	const string path = "/data.bin";
	/// セーブファイルの識別子
	const int FILE_HEADER = 0x53415631;

	/// セーブデータを保存します
	public static void Save(SaveData saveData)
	{
		if(saveData == null) return;

		// ファイルストリームを作ります。
		FileStream file = new FileStream(Application.persistentDataPath + path, FileMode.Create, FileAccess.Write);
		BinaryWriter writer = new BinaryWriter(file);
		
		// 書き込みます。
		try
		{
			int[] ranking = saveData.ranking ?? new int[0];
			writer.Write(FILE_HEADER);
			writer.Write(ranking.Length);
			for(int i = 0; i < ranking.Length; i++)
			{
				writer.Write(ranking[i]);
			}
			writer.Write(saveData.level);
			writer.Write(saveData.exp);
		}
		finally
		{
			// ストリームを閉じます。
			writer.Close();
		}
	}

	/// セーブファイルを読み込みします
	public static SaveData Load()
	{
		// ファイルがない時は新規作成
		if(!IsHaveData())
		{
			SaveData saveData = new SaveData();
			return saveData;
		}else{
			// ファイルストリームを作ります。
			FileStream file = new FileStream(Application.persistentDataPath + path, FileMode.Open, FileAccess.Read);
			BinaryReader reader = new BinaryReader(file);
			
			// セーブデータのクラス変数を宣言
			SaveData saveData = null;
			
			// 読み込みます。
			try
			{
				if(reader.ReadInt32() == FILE_HEADER)
				{
					int count = reader.ReadInt32();
					// Each value takes 4 bytes, and the long product avoids int overflow. A count
					// of 1,000,000,000 with 20 bytes left is rejected instead of allocating a huge
					// array.
					if(count >= 0 && count * 4L <= file.Length - file.Position)
					{
						saveData = new SaveData();
						saveData.ranking = new int[count];
						for(int i = 0; i < count; i++)
						{
							saveData.ranking[i] = reader.ReadInt32();
						}
						saveData.level = reader.ReadInt32();
						saveData.exp = reader.ReadInt32();
					}
				}
			}
			catch(EndOfStreamException)
			{
				// A file cut short before level or exp ends up here and falls back to defaults.
				saveData = null;
			}
			
			// ストリームを閉じます。
			reader.Close();

			// 読めないファイルは新規作成
			if(saveData == null) saveData = new SaveData();

			// セーブデータを返す
			return saveData;

		}
	}

	// ファイルの有無をチェックする
	public static Boolean IsHaveData()
	{
		return File.Exists(Application.persistentDataPath + path);
	}

}

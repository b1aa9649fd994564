using UnityEngine;
using System;
using System.Text;

/**
* PlayerPrefsXクラス(PlayerPrefsExtension.cs)は
* PlayerPrefのstaticクラス
*/
public static class PlayerPrefsX {
    /**
     * 指定キーに3次元ベクトルを保存する
     *
     * @param key     キー
     * @param vector  3次元ベクトル
     * @return true:保存に成功   false:保存に失敗
     */
    public static bool SetVector3(string key, Vector3 vector) {
        return SetFloatArray(key, new float[] { vector.x, vector.y, vector.z });
    }
	
    /**
     * 指定キーに保存された3次元ベクトルを返す
     *
     * @param key  キー
     * @return  3次元ベクトル
     */
    public static Vector3 GetVector3(string key) {
        // Fewer than three values, including a missing key, gives Vector3.zero. Extra values are
        // ignored.
        float[] floatArray = GetFloatArray(key);
        //返却サイズが3でない場合は破損データ
        if (floatArray.Length < 3) {
            return Vector3.zero;
        }
        return new Vector3(floatArray[0], floatArray[1], floatArray[2]);
    }
	
    /**
     * 指定キーにベクトルのx,yを保存する
     *
     * @param key     キー
     * @param vector  ベクトル
     * @return true:保存に成功   false:保存に失敗
     */
    public static bool SetVector2(string key, Vector3 vector) {
        // Only x and y are stored.
        return SetFloatArray(key, new float[] { vector.x, vector.y });
    }

	/**
	 * 指定キーに保存されたx,yからベクトルを返す
	 *
	 * @param key  キー
	 * @return  ベクトル
	 */
	public static Vector3 GetVector2(string key, Vector3 defaultVec) {
		float[] floatArray = GetFloatArray(key);
		//返却サイズが2未満の場合は破損データ
		if (floatArray.Length < 2) {
			return defaultVec;
		}
		// z always comes back as 1, because it is never stored.
		return new Vector3(floatArray[0], floatArray[1], 1.0f);
	}
	
    /**
     * 指定キーに配列の内容を保存する
     *
     * @param key       キー
     * @param boolArray 配列
     * @return true:保存に成功   false:保存に失敗
     */
    public static bool SetBoolArray(string key, params bool[] boolArray) {
        // Empty arrays are not saved and report false, so a key never holds an empty list written
        // here.
        if (boolArray.Length == 0) {
            return false;
        }
        //要素数分ループしてString型にキャスト、区切り文字「|」で保存
        StringBuilder sb = new StringBuilder();
        // Values are joined by "|", e.g. {true, false} becomes "True|False".
        for (int i = 0; i < boolArray.Length - 1; i++) {
            sb.Append(boolArray[i]).Append("|");
        }
        //最後が「|」で終わるのを防ぐ
        sb.Append(boolArray[boolArray.Length - 1]);
		
        //保存
        try {
            // Any exception from SetString is reported as false.
            PlayerPrefs.SetString(key, sb.ToString());
        } catch (Exception) {
            return false;
        }
        return true;
    }
	
    /**
     * 指定キーに保存された配列を返す
     *
     * @param key  キー
     * @return  配列
     */
    public static bool[] GetBoolArray(string key) {
        //キーに値が保存されているかどうか
        if (PlayerPrefs.HasKey(key)) {
            //「|」をセパレータにしてString配列に分解
            string[] stringArray = PlayerPrefs.GetString(key).Split("|" [0]);

            //String配列をBool配列にキャスト
            bool[] boolArray = new bool[stringArray.Length];
            for (int i = 0; i < stringArray.Length; ++i) {
                // Convert.ToBoolean throws on any part other than true or false, ignoring case.
                boolArray[i] = Convert.ToBoolean(stringArray[i]);
            }
            return boolArray;
        }
        // A missing key gives an empty array, never null.
        return new bool[0];
    }
	
    /**
     * 指定キーに保存された配列を返す、キーが存在しない場合はデフォルト値の配列を返す
     *
     * @param key          キー
     * @param defaultValue デフォルト値
     * @param defaultSize  保存されていない場合に返す配列のサイズ
     * @return  配列
     */
    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize) {
        if (PlayerPrefs.HasKey(key)) {
            // An existing key wins. defaultValue and defaultSize are used only when the key is
            // missing, and a negative defaultSize throws.
            return GetBoolArray(key);
        }
		
        //キーに値がない場合の処理
        bool[] boolArray = new bool[defaultSize];
        for (int i = 0; i < defaultSize; i++) {
            boolArray[i] = defaultValue;
        }
        return boolArray;
    }
	
    /**
     * 指定キーに配列の内容を保存する
     *
     * @param key      キー
     * @param intArray 配列
     * @return true:保存に成功   false:保存に失敗
     */
    public static bool SetIntArray(string key, params int[] intArray) {
        if (intArray.Length == 0) {
            return false;
        }
        //要素分ループしてString型にキャスト、区切り文字「|」で保存
        StringBuilder sb = new StringBuilder();
        // e.g. {3, -1, 10} becomes "3|-1|10".
        for (int i = 0; i < intArray.Length - 1; i++) {
            sb.Append(intArray[i]).Append("|");
        }
        sb.Append(intArray[intArray.Length - 1]);
		
        //保存
        try {
            PlayerPrefs.SetString(key, sb.ToString());
        } catch (Exception) {
            return false;
        }
        return true;
    }
	
    /**
     * 指定キーに保存された配列を返す
     *
     * @param key  キー
     * @return  配列
     */
    public static int[] GetIntArray(string key) {
        //キーに値が保存されているかどうか
        if (PlayerPrefs.HasKey(key)) {
            //「|」をセパレータにしてString配列に分解
            string[] stringArray = PlayerPrefs.GetString(key).Split("|" [0]);
			
            //String配列をInt配列にキャスト
            int[] intArray = new int[stringArray.Length];
            for (int i = 0; i < stringArray.Length; ++i) {
                // A part that is not an integer throws FormatException. A value outside the Int32
                // range throws OverflowException.
                intArray[i] = Convert.ToInt32(stringArray[i]);
            }
            return intArray;
        }
        return new int[0];
    }
	
    /**
     * 指定キーに保存された配列を返す、キーが存在しない場合はデフォルト値の配列を返す
     *
     * @param key          キー
     * @param defaultValue デフォルト値
     * @param defaultSize  保存されていない場合に返す配列のサイズ
     * @return  配列
     */
    public static int[] GetIntArray(string key, int defaultValue, int defaultSize) {
        if (PlayerPrefs.HasKey(key)) {
            return GetIntArray(key);
        }
		
        //キーに値がない場合
        int[] intArray = new int[defaultSize];
        for (int i = 0; i < defaultSize; i++) {
            intArray[i] = defaultValue;
        }
        return intArray;
    }
	
    /**
     * 指定キーに配列の内容を保存する
     *
     * @param key        キー
     * @param floatArray 配列
     * @return true:保存に成功   false:保存に失敗
     */
    public static bool SetFloatArray(string key, params float[] floatArray) {
        if (floatArray.Length == 0) {
            return false;
        }
        //要素分ループしてString型にキャスト、区切り文字「|」で保存
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < floatArray.Length - 1; i++) {
            sb.Append(floatArray[i]).Append("|");
        }
        sb.Append(floatArray[floatArray.Length - 1]);
		
        //保存
        try {
            PlayerPrefs.SetString(key, sb.ToString());
        } catch (Exception) {
            return false;
        }
		
        return true;
    }
	
    /**
     * 指定キーに保存された配列を返す
     *
     * @param key  キー
     * @return  配列
     */
    public static float[] GetFloatArray(string key) {
        //キーに値が保存されているかどうか
        if (PlayerPrefs.HasKey(key)) {
            //「|」をセパレータにしてString配列に分解
            string[] stringArray = PlayerPrefs.GetString(key).Split("|" [0]);
			
            //String配列をFloat配列にキャスト
            float[] floatArray = new float[stringArray.Length];
            for (int i = 0; i < stringArray.Length; ++i) {
                // A malformed part throws instead of being skipped.
                floatArray[i] = Convert.ToSingle(stringArray[i]);
            }
            return floatArray;
        }
        return new float[0];
    }
	
    /**
     * 指定キーに保存された配列を返す、キーが存在しない場合はデフォルト値の配列を返す
     *
     * @param key          キー
     * @param defaultValue デフォルト値
     * @param defaultSize  保存されていない場合に返す配列のサイズ
     * @return  配列
     */
    public static float[] GetFloatArray(string key, float defaultValue, int defaultSize) {
        if (PlayerPrefs.HasKey(key)) {
            return GetFloatArray(key);
        }
		
        //キーに値がない場合
        float[] floatArray = new float[defaultSize];
        for (int i = 0; i < defaultSize; i++) {
            floatArray[i] = defaultValue;
        }
        return floatArray;
    }
	
    /**
     * 文字列配列を保存する、セパレータを指定可能
     *
     * @param key         キー
     * @param separator   セパレータ
     * @param stringArray 文字列配列
     * @return true:保存に成功   false:保存に失敗
     */
    public static bool SetStringArray(string key, char separator, params string[] stringArray) {
        if (stringArray.Length == 0) {
            return false;
        }
        try {
            // An element that contains the separator splits into extra elements when it is read
            // back.
            PlayerPrefs.SetString(key, String.Join(separator.ToString(), stringArray));
        } catch (Exception) {
            return false;
        }
        return true;
    }
	
    /**
     * 文字配列を保存する
     *
     * @param key         キー
     * @param stringArray 文字列配列
     * @return true:保存に成功   false:保存に失敗
     */
    public static bool SetStringArray(string key, params string[] stringArray) {
        // The default separator is a newline, so elements must not contain line breaks.
        if (!SetStringArray(key, "\n" [0], stringArray)) {
            return false;
        }
        return true;
    }
	
    /**
     * 文字列配列を返す、セパレータを指定可能
     *
     * @param key       キー
     * @param separator セパレータ
     * @return  文字列配列
     */
    public static string[] GetStringArray(string key, char separator) {
        if (PlayerPrefs.HasKey(key)) {
            // Split always returns at least one element for a stored value.
            return PlayerPrefs.GetString(key).Split(separator);
        }
        return new string[0];
    }
	
    /**
     * 文字列配列を返す
     *
     * @param key  キー
     * @return  文字列配列
     */
    public static string[] GetStringArray(string key) {
        if (PlayerPrefs.HasKey(key)) {
            return PlayerPrefs.GetString(key).Split("\n" [0]);
        }
        return new string[0];
    }
	
    /**
     * 文字列配列を返す、セパレータを指定可能、キーが存在しない場合はデフォルト値の配列を返す
     *
     * @param key          キー
     * @param separator    セパレータ
     * @param defaultValue デフォルト値
     * @param defaultSize  保存されていない場合に返す配列のサイズ
     * @return  文字列配列
     */
    public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize) {
        if (PlayerPrefs.HasKey(key)) {
            // An existing key ignores defaultValue and defaultSize.
            return PlayerPrefs.GetString(key).Split(separator);
        }
		
        //キーに値がない場合
        string[] stringArray = new string[defaultSize];
        for (int i = 0; i < defaultSize; i++) {
            stringArray[i] = defaultValue;
        }
        return stringArray;
    }
	
    /**
     * 文字列配列を返す、キーが存在しない場合はデフォルト値の配列を返す
     *
     * @param key          キー
     * @param defaultValue デフォルト値
     * @param defaultSize  保存されていない場合に返す配列のサイズ
     * @return  文字列配列
     */
    public static string[] GetStringArray(string key, string defaultValue, int defaultSize) {
        return GetStringArray(key, "\n" [0], defaultValue, defaultSize);
    }
}

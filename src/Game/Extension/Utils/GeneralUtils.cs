/*
 * Gathers stateless static helpers for a Unity game: array and string comparison, assertions that
 * throw, list cleanup, LZMA compression, text encoding and number parsing, platform folder paths
 * and file IO, delegate invocation, LitJson reading, vector and random math, Rijndael encryption
 * and time formatting. The class keeps no fields, so its methods can be called in any order. Many
 * helpers feed each other: the number parsers turn failure into a zero default and back the
 * JsonData and JsonReader readers, IsStringEqual supplies the case-insensitive matching used for
 * list filtering, file deletion and JSON property search, and StringToUtf8Bytes turns text and
 * keys into bytes for encryption. The public LZMA array wrappers route through private stream
 * routines that fix the byte layout both directions share.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

using UnityEngine;

using SevenZip.Compression.LZMA;

using LitJson;

namespace Game.Extension.Utils {
	/// <summary>
	/// GeneralUtils是各种工具类的集合
	/// </summary>
	public static class GeneralUtils
    {
		#region General API

		/// <summary>
        /// 判断两个数组完全相等
        /// </summary>
		/// <param name="arr1">数组1</param>
		/// <param name="arr2">数组2</param>
        public static bool IsArrayEqual<T>(T[] arr1, T[] arr2)
        {
            // The same reference, including both being null, returns true at once; otherwise a
            // null on one side or a length mismatch returns false before any element is read.
            if (arr1 != arr2) // 引用不相等，需要额外判断
            {
                if (arr1 == null || arr2 == null) // 此时如为一个为空，则另一个必不为空
                {
                    return false;
                }

                if (arr1.Length != arr2.Length) 
                {
                    return false;
                }

                for (var i = 0; i < arr1.Length; i++)
                {
                    // Equals is called on arr1's element, so that element's type decides equality,
                    // and a null element there throws; {1,2,3} against {1,2,4} stops at index 2
                    // and returns false.
                    if (!arr1[i].Equals(arr2[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 判定两个字符串相等
        /// </summary>
            public static bool IsStringEqual(this string s1, string s2) {
            // Null or empty on either side gives false, so two empty strings are not equal;
            // otherwise case is ignored by ordinal rules, so "Abc" equals "aBC".
            if (string.IsNullOrEmpty(s1) || string.IsNullOrEmpty(s2)) {
                return false;
            }

            return string.Equals(s1, s2, StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Swap the specified a and b.
        /// </summary>
        public static void Swap<T>(ref T a, ref T b) {
            T c = a;

            a = b;
            b = c;
        }

        /// <summary>
        /// 断言函数,
        /// 它用于我们认为的错误若发生的情况.
        /// </summary>
        /// <param name="expression">expression.</param>
        /// <param name="msg">Message.</param>
        public static void Assert(bool expression, string msg) {
            // On failure the message is first logged with a leading "#", then the generic overload
            // is handed null so it throws an Exception carrying the same message; a true
            // expression does nothing.
            if (!expression) {
                Debug.Log("#" + msg);
                Assert<object>(null, msg); // 手动报异常
            }
        }
        /// <summary>
        /// 重载：没有报错信息的断言函数
        /// </summary>
        /// <param name="expression">expression.</param>
        public static void Assert(bool expression) {
            Assert(expression, string.Empty);
        }
        /// <summary>
        /// 重载：返回传入的值
        /// </summary>

        /// <param name="t">object.</param>
        public static T Assert<T>(T t) where T: class{
            // Passes a fixed message, so a null argument throws with " The object is Null.", while
            // a non-null argument comes back unchanged and the call can be chained inline.
            return Assert<T>(t, " The object is Null.");
        }

        /// <summary>
        /// Template Assert to check the expression and return the object.
        /// </summary>
        /// <params name="t">object.</params>
        /// <params name="msg">Message.</params>
        public static T Assert<T>(T t, string msg) where T: class {
            if (t is ValueType) {
                throw new Exception("The target type of Assertion should not be a value type.");
            }
            // Catches objects that are non-null references but whose own Equals override reports
            // equality with null, so such objects throw just like a real null.
            if (t != null && t.Equals(null)) {
                throw new Exception(msg);
            }
            if (t == null) {
                throw new Exception(msg);
            }
            return t;
        }

        /// <summary>
        /// Remove the duplication of a list.
        /// </summary>
        public static List<string> RemoveListDuplicateString(this List<string> list) {
            // Builds a new list and leaves the input untouched; the first occurrence wins and
            // order is kept, so ["a","b","a"] gives ["a","b"]. Matching is case-sensitive, and
            // null input yields an empty list, not null.
            List<string> result = new List<string>();
            if (list != null) {
                foreach (string s in list) {

                    if (!result.Contains(s)) {
                        result.Add(s);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the list empty string.
        /// </summary>
        /// <returns>The list empty string.</returns>
        /// <param name="list">List.</param>
        public static List<string> RemoveListEmptyString(this List<string> list) {
            // Edits the given list in place and returns the same instance; null input returns
            // null.
            if (list != null) {
                for (int i = 0; i < list.Count; i++) {
                    if (string.IsNullOrEmpty(list[i])) {
                        list.RemoveAt(i);
                        // Stepping back re-checks the index that RemoveAt has just filled with the
                        // next element; without it, adjacent empties slip through, so
                        // ["a","","","b"] would keep one "".
                        i--;
                    }
                }
                // Shrinks the capacity down to the count left after the removals.
                list.TrimExcess();
            }
            return list;
        }

        /// <summary>
        /// Remove the existed values of a list.
        /// </summary>
        public static IList RemoveListExistedValue<T>(IList list) {
                // The result keeps only entries of type T, so nulls and other types drop out, and
                // it keeps first occurrences in order. The duplicate check runs before the zero
                // filters, which skip "0" or empty strings, int values zero or below, and uint
                // zero. With T=int, [3,-1,3,0,5] gives [3,5].
                IList result = new List<T>();
                if (list != null) {
                    for (int i = 0; i < list.Count; i++) {
                        if (list[i] is T && !result.Contains(list[i])) {
                            if (list[i] is string) {
                                string item = (string)list[i];
                                if (IsStringEqual(item, "0") || string.IsNullOrEmpty(item)) {
                                    continue;
                                }
                            } else if (list[i] is int) {
                                int item = (int)list[i];
                                if (item <= 0) {
                                    continue;
                                }
                            } else if (list[i] is uint) {
                                uint item = (uint)list[i];
                                if (item == 0) {
                                    continue;
                                }
                            }
                            result.Add(list[i]);
                        }
                    }
                }
            return result;
        }

        /// <summary>
        ///  新建实例.
        /// </summary>
        public static T Create<T>() {
            // Value types come back as their default without calling Activator; reference types
            // need a public parameterless constructor, or Activator throws.
            return typeof(T).IsValueType ? default(T) : (T)Activator.CreateInstance(typeof(T));
        }

        /// <summary>
        /// 重载Create，带构造参数
        /// </summary>

        public static T Create<T>(params object[] args) {
            // The args select a matching constructor at runtime; for value types they are ignored
            // and default(T) is returned.
            return typeof(T).IsValueType ? default(T) : (T)Activator.CreateInstance(typeof(T), args);
        }

	    /// <summary>
        /// 销毁实例
        /// </summary>
        /// <param name="obj">实例的引用.</param>
        public static void Destroy<T>(ref T obj) {
            // The checks below are independent, so an object that is both a collection and
            // IDisposable is cleared first and then disposed.
            if (obj == null) {
                return;
            }

            if (obj is IList) {
                var targetList = (obj as IList);
                // The clear runs under the collection's SyncRoot lock, so other code that locks
                // the same SyncRoot waits until it finishes.
                lock (targetList.SyncRoot) {
                    targetList.Clear();
                }
            }

            if (obj is IDictionary) {
                var targetDict = (obj as IDictionary);
                lock (targetDict.SyncRoot) {
                    targetDict.Clear();
                }
            }

            if (obj is IDisposable) {
                var targetDispose = (obj as IDisposable);
                targetDispose.Dispose();
            }

            // Because obj is passed by ref, the caller's own variable is reset to null or the
            // default value.
            obj = default(T);
        }
       

        /// <summary>
        /// Copy the specified data, target and length.
        /// </summary>
        public static bool Copy(byte[] source, uint sourceStartIndex, byte[] target, uint targetStartIndex, uint length) {
        
            // Both ranges are checked before any byte moves, so a false return leaves target
            // untouched. A source of length 10 with start 4 and length 6 ends exactly at 10 and
            // passes; length 7 fails.
            if (source.Length < (sourceStartIndex + length)) {
            
                return false;
            }
            if (target.Length < (targetStartIndex + length)) {     
            
                return false;
            }
           
            
            for (int i=0;i<length;i++) {
                target[targetStartIndex + i] = source[sourceStartIndex + i];
            }       
            return true;
        }

        /// <summary>
        /// 压缩为LZMA字节数组
        /// </summary>
        /// <param name="bytes">字节数组</param>
        /// <returns></returns>
        public static byte[] CompressToLzmaArray(byte[] bytes)
        {
            // The output layout matches what DecompressLzmaToBytes expects: coder properties, then
            // the 8-byte BitConverter form of the original length, then the compressed data.
            Stream inputStream = new MemoryStream(bytes);
            var ms = new MemoryStream();
            Compress(inputStream, ms);

            // Compress closes ms, but MemoryStream.ToArray still returns the contents after Close.
            return ms.ToArray();
        }

        /// <summary>
        /// 解压缩字节数组
        /// </summary>
        /// <param name="bytes">字节数组</param>
        /// <returns></returns>
        public static byte[] DecompressLzmaToBytes(byte[] bytes)
        {
            Stream inputStream = new MemoryStream(bytes);
            var ms = new MemoryStream();
            // Same pattern: Decompress closes the output stream before ToArray reads it.
            Decompress(inputStream, ms);

            return ms.ToArray();
        }

        /// <summary>
        /// 压缩
        /// </summary>
        private static void Compress(Stream inputStream, Stream outputStream)
        {
            var enc = new SevenZip.Compression.LZMA.Encoder();
            // These coder properties are the 5 bytes that Decompress reads back first.
            enc.WriteCoderProperties(outputStream);
            // The original length is stored as an 8-byte long in the machine's byte order;
            // Decompress reads it back with BitConverter.ToInt64.
            outputStream.Write(BitConverter.GetBytes(inputStream.Length), 0, 8);
            enc.Code(inputStream, outputStream, inputStream.Length, -1, null);
            outputStream.Flush();
            // This also closes the caller's stream, so the result must be read with something that
            // works on closed streams, as ToArray does.
            outputStream.Close();
        }

        /// <summary>
        /// 解压缩
        /// </summary>
        private static void Decompress(Stream inputStream, Stream outputStream)
        {
            var dec = new SevenZip.Compression.LZMA.Decoder();
            // The header read order must mirror Compress: 5 property bytes, then 8 bytes of
            // decompressed length.
            var properties = new byte[5];

            inputStream.Read(properties, 0, 5);

            dec.SetDecoderProperties(properties);
            var outSizeBytes = new byte[8];
            inputStream.Read(outSizeBytes, 0, 8);

            // outSize tells the decoder how many bytes to produce, so it stops at the original
            // length.
            var outSize = BitConverter.ToInt64(outSizeBytes, 0);
            dec.Code(inputStream, outputStream, inputStream.Length, outSize, null);
            outputStream.Flush();
            outputStream.Close();
        }



        /// <summary>
        /// Utf8 based.
        /// </summary>
        public static string Utf8String(string s) {
            // Encodes and then decodes again, so the result is the text as UTF-8 can represent it;
            // null or empty input gives empty, and any exception is logged and also gives empty.
            if (string.IsNullOrEmpty(s)) {
                return string.Empty;
            }
            try {
                var encoding = new UTF8Encoding();
                return encoding.GetString(encoding.GetBytes(s));
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Strings to utf8.
        /// </summary>
        public static string Utf8BytesToString(byte[] bytes) {
            // Null gives empty, and an empty array decodes to empty too. This UTF8Encoding
            // substitutes replacement characters for invalid bytes instead of throwing.
            if (bytes == null) {
                return string.Empty;
            }
            try {
                var encoding = new UTF8Encoding();
                return encoding.GetString(bytes);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// String to utf8.
        /// </summary>
        public static byte[] StringToUtf8Bytes(string s) {
            // Unlike the decoding helpers, empty input gives null rather than an empty array; the
            // string Encrypt overload guards against this with ??.
            if (string.IsNullOrEmpty(s)) {
                return null;
            }
            try {
                var encoding = new UTF8Encoding();
                return encoding.GetBytes(s);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// String to bytes.
        /// </summary>
        public static byte[] StringToAscIIBytes(string s) {
            if (string.IsNullOrEmpty(s)) {
                return null;
            }
            try {
                // ASCIIEncoding turns any character above 127 into '?', so decoding cannot restore
                // text such as "é".
                var encoding = new ASCIIEncoding();
                return encoding.GetBytes(s);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Bytes to string.
        /// </summary>
        public static string AscIIBytesToString(byte[] bytes) {
            if (bytes == null) {
                return string.Empty;
            }
            try {
                // Bytes above 127 decode as '?', so this conversion loses anything outside 7-bit
                // ASCII.
                var encoding = new ASCIIEncoding();
                return encoding.GetString(bytes);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// 过滤非数字
        /// </summary>
        public static string FilterNonNumeric(string s) {
            // Every character not matched by \d is removed, so "a1-2b3" gives "123"; \d also
            // matches non-ASCII Unicode digits, so those are kept.
            return Regex.Replace(s, @"[^\d]", string.Empty);
        }

        /// <summary>
        /// 是否为数字
        /// </summary>
        public static bool IsNumeric(string s) {
            // The first character must be an ASCII digit and the rest any \d digit, so empty
            // strings and signs fail: "007" passes, while "-7" and "1.5" fail. $ also matches
            // before a final newline, so "12\n" passes.
            return Regex.IsMatch(s, @"^[0-9]\d*$");
        }

        /// <summary>
        /// To the hex string.
        /// </summary>
        public static uint ToHexUint(string s) {
            if (string.IsNullOrEmpty(s)) {
                return default(uint);
            }
            try {
                // HexNumber accepts hex digits with surrounding whitespace but no "0x" prefix or
                // sign. "FF" gives 255, while "0xFF" or an out-of-range value throws inside Parse,
                // is logged and yields 0.
                return System.UInt32.Parse(s, NumberStyles.HexNumber);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return default(uint);
        }

        /// <summary>
        /// To the int.
        /// </summary>
        public static int ToInt(this string s) {
            if (string.IsNullOrEmpty(s)) {
                return default(int);
            }

            try {
                int result;
                // TryParse reports failure instead of throwing, so an unparsable string and "0"
                // both return 0; parsing follows the current culture.
                return int.TryParse(s, out result) ? result : default(int);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return default(int);
        }

        /// <summary>
        /// 浮点数转整数
        /// </summary>
        public static int FloatToInt(float f) {
            // Rounds, then packs the sign into the lowest bit: a non-negative r becomes 2r and a
            // negative r becomes 2|r|+1. So 2.4 rounds to 2 and gives 4, and -3.6 rounds to -4 and
            // gives 9. RoundToInt sends halves to the even neighbour, so 2.5 gives 2 and then 4.
            int result = Mathf.RoundToInt(f);
            if (result<0) {
                result = -result;
                result <<= 1;
                result |= 1;
            }
            else {
                result <<= 1;
            }
            return result;
        }    

        /// <summary>
        /// To the double.
        /// </summary>
        public static double ToDouble(string s) {
            if (string.IsNullOrEmpty(s)) {
                return default(double);
            }
            try {
                double result;
                // Parsing follows the current culture's decimal and group separators, so the same
                // text can read differently on different machines; any failure returns 0.
                return double.TryParse(s, out result) ? result : default(double);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return default(double);
        }

        /// <summary>
        /// To the float.
        /// </summary>
        public static float ToFloat(this string s) {
            if (string.IsNullOrEmpty(s)) {
                return default(float);
            }
            try {
                float result;
                return float.TryParse(s, out result) ? result : default(float);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return default(float);
        }

        /// <summary>
        /// To the uint16.
        /// </summary>
        public static ushort ToUshort(string s) {
            if (string.IsNullOrEmpty(s)) {
                return default(ushort);
            }
            try {
                ushort result;
                // Values outside 0 to 65535 fail TryParse and return 0, e.g. "70000" or "-1".
                return ushort.TryParse(s, out result) ? result : default(ushort);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return default(ushort);
        }

        /// <summary>
        /// To the uint.
        /// </summary>
        public static uint ToUint(string s) {
            if (string.IsNullOrEmpty(s)) {
                return default(uint);
            }
            try {
                uint result;
                // Likewise, a negative or over-range value such as "-5" returns 0.
                return uint.TryParse(s, out result) ? result : default(uint);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return default(uint);
        }

        /// <summary>
        /// To the decimal.
        /// </summary>
        public static decimal ToDecimal(string s) {
            if (string.IsNullOrEmpty(s)) {
                return default(decimal);
            }
            try {
                decimal result;
                // Current-culture parsing again; failure gives 0m.
                return decimal.TryParse(s, out result) ? result : default(decimal);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return default(decimal);
        }

        /// <summary>
        /// To the bool.
        /// </summary>
        public static bool ToBool(string s, bool defaultValue = false) {
            // Null or empty input returns defaultValue unchanged.
            if (string.IsNullOrEmpty(s)) {
                return defaultValue;
            }
            s = s.ToLower();
            // defaultValue decides which words count. With true, anything except "false", "no" and
            // "0" is true; with false, only "true", "yes" and "1" are. Lowercasing first lets
            // "YES" or "True" match, and text such as "maybe" falls back to the default either
            // way.
            return defaultValue ? (s != "false" && s != "no" && s != "0") : (s == "true" || s == "yes" || s == "1");
        }

        /// <summary>
        /// web Url to File Name
        /// </summary>
        public static string Url2Name(string s) {
            string[] array = s.Split('/', '.');

            return array[array.Length - 2];
        }

        /// <summary>
        /// 取得分割后的字符串数组
        /// </summary>
        /// <param name="s">要分割的字符串</param>
        /// <param name="separator">做为分割依据的字符数组</param>
        public static string[] SplitString(this string s, params char[] separator) {
            // Returns null for empty input or a null separator. Calling with no separators passes
            // an empty array, which String.Split treats as splitting on whitespace.
            if (string.IsNullOrEmpty(s) || separator == null) {
                return null;
            }

            return s.Split(separator);
        }

        #endregion

        #region IO API

        /// <summary>
        /// STREAM_DIR
        /// </summary>
        public static string _StreamingDirectory {
            get {
                switch (Application.platform) {
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                        return "file://" + Application.dataPath + "/StreamingAssets/";
                    case RuntimePlatform.IPhonePlayer:
                        return "file://" + Application.streamingAssetsPath + "/";
                    case RuntimePlatform.Android:
                        return Application.streamingAssetsPath + "/";
                    default:
                        return Application.streamingAssetsPath + "/";
                }
            }
        }

        /// <summary>
        /// PERSIST_DIR
        /// </summary>
        public static string _PersistentDirectory {
            // Uses the same prefixes as _StreamingDirectory, but desktop adds a "StreamingAssets"
            // subfolder under persistentDataPath, while other platforms use persistentDataPath
            // directly.
            get {
                switch (Application.platform) {
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                        return "file://" + Application.persistentDataPath + "/StreamingAssets/";
                    case RuntimePlatform.IPhonePlayer:
                        return "file://" + Application.persistentDataPath + "/";
                    case RuntimePlatform.Android:
                        return Application.persistentDataPath + "/";
                    default:
                        return Application.persistentDataPath + "/";
                }
            }
        }

        /// <summary>
        /// Unity Cache
        /// </summary>
        public static string _CacheDirectory {
            get {
                switch (Application.platform) {
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.OSXWebPlayer:
                    case RuntimePlatform.OSXDashboardPlayer:
                        return Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Library/Caches/Unity");
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsWebPlayer:
                    case RuntimePlatform.WindowsEditor:
                        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Unity\\WebPlayer\\Cache");
                    case RuntimePlatform.IPhonePlayer:
                        return Path.Combine(Application.temporaryCachePath.Substring(0, (Application.temporaryCachePath.Length - 6)), "UnityCache");
                    case RuntimePlatform.Android:
                        return Path.Combine(Application.temporaryCachePath.Substring(0, (Application.temporaryCachePath.Length - 5)), "UnityCache");
                    default:
                        return Path.Combine(Application.persistentDataPath, "UnityCache");
                }
            }
        }

        /// <summary>
        /// unity version file is Cached ?
        /// </summary>
        public static bool IsVersionCached(string url, int version) {
            // Empty urls return false without asking Unity's cache.
            if (string.IsNullOrEmpty(url)) {
                return false;
            }
            return Caching.IsVersionCached(url, version);
        }

        /// <summary>
        /// set cached size: M
        /// </summary>
        public static void SetMaximumUnityCacheSize(uint sizeM) {
            // Converts megabytes to bytes, so 100 becomes 104857600.
            Caching.maximumAvailableDiskSpace = sizeM * 1024 * 1024;
        }

        /// <summary>
        /// whether the file is existed.
        /// </summary>
        public static bool IsFileExisted(string file) {
            // Null or empty names return false early, and File.Exists reports false for
            // directories.
            if (string.IsNullOrEmpty(file)) {
                return false;
            }
            return File.Exists(file);
        }

        /// <summary>
        /// Save as a binary file from a FileStream.
        /// </summary>
        public static void SaveBinary(string path, byte[] bytes) {
            // FileMode.Create overwrites any existing file, so afterwards the file holds exactly
            // these bytes.
            using (FileStream fs = new FileStream(path, FileMode.Create, System.IO.FileAccess.Write)) {
                using (BinaryWriter bw = new BinaryWriter(fs)) {
                    bw.Write(bytes);
                    bw.Flush();
                    bw.Close();
                }
                fs.Close();
            }
        }

        /// <summary>
        /// write to file from the string.
        /// </summary>
        public static void Write(string filePath, string content) {
            // FileMode.Append creates the file if it is missing and adds to its end; WriteLine
            // puts a line break after each content.
            using (FileStream file = new FileStream(filePath, FileMode.Append, System.IO.FileAccess.Write)) {
                using (StreamWriter wf = new StreamWriter(file)) {               
                    wf.WriteLine(content);
                    wf.Flush();                    
                    wf.Close();
                }
            }
        }

        /// <summary>
        /// 删除path下的所有文件和子目录
        /// </summary>
        /// <param name="path"/>
        private static void DeleteDirectory(string path) {
            // Removes everything under path but keeps the path itself; subdirectories are deleted
            // recursively through Directory.Delete(..., true). A missing path does nothing.
            if (Directory.Exists(path)) {
                foreach (string child in Directory.GetFiles(path)) {
                    File.Delete(child);
                }
                foreach (string childDirectory in Directory.GetDirectories(path)) {
                    Directory.Delete(childDirectory, true);
                }
            }  
        }

        /// <summary>
        /// 删除path下的所有文件
        /// </summary>
        /// <param name="path"/>
        public static void DeleteFiles(string path) {
            if (string.IsNullOrEmpty(path)) {
                return;
            }
            // Removes only files directly in path; subdirectories and their contents remain.
            if (Directory.Exists(path)) {
                foreach (string child in Directory.GetFiles(path)) {                 
                    File.Delete(child);
                }
            }
        }

        /// <summary>
        /// 删除path下指定文件
        /// </summary>
        public static void DeleteFile(string path, string file) {
            if (string.IsNullOrEmpty(file)) {
                return;
            }        
            // Matches the bare file name ignoring case, deletes only the first hit and then stops.
            if (Directory.Exists(path)) {
                foreach (string child in Directory.GetFiles(path)) {     
                    if (IsStringEqual(file, Path.GetFileName(child))) {
                        File.Delete(child);
                        break;
                    }                    
                }
            }

        }
        #endregion

        #region Delegate
        /// <summary>
        /// Invoke the specified func.
        /// </summary>
        public static void Invoke(Action func, bool once = false) {
            // func is a copy here, so once=true clears only this local variable and the caller's
            // field keeps its handlers; to clear the field itself, pass it by ref to the next
            // overload.
            Invoke(ref func, once);
        }

        /// <summary>
        /// Invoke the specified func.
        /// </summary>

        public static void Invoke(ref Action func, bool once=false) {
            // The delegate is cleared only after it returns, so if it throws it stays set; and
            // when once is true, any handler the call assigns to the same field is wiped.
            if (func!=null) {
                func();

                if (once) {
                    func = null;
                }
            }
        }

        /// <summary>
        /// Invoke the specified func.
        /// </summary>
        public static void Invoke<T>(Action<T> func,T param, bool once = false) {
            // Same copy semantics as the parameterless wrapper: once has no effect on the caller's
            // delegate.
            Invoke(ref func, param, once);
        }

        /// <summary>
        /// Invoke the specified func.
        /// </summary>
        public static void Invoke<T>(ref Action<T> func, T param, bool once = false) {
            if (func != null) {
                func(param);
                if (once) {
                    func = null;
                }
            }
        }

        /// <summary>
        /// Invoke the specified func.
        /// </summary>
        public static void Invoke<T1, T2>(Action<T1,T2> func, T1 param1, T2 param2, bool once = false) {
            Invoke<T1,T2>(ref func, param1, param2, once);
        }

        /// <summary>
        /// Invoke the specified func.
        /// </summary>
        public static void Invoke<T1, T2>(ref Action<T1, T2> func, T1 param1, T2 param2, bool once = false) {
            // Same call-then-clear order as the other ref overloads.
            if (func != null) {
                func(param1, param2);
                if (once) {
                    func = null;
                }
            }
        }

        /// <summary>
        /// Invoke the specified func.
        /// </summary>
        public static void Invoke<T1,T2,T3>(Action<T1, T2,T3> func, T1 param1, T2 param2,T3 param3, bool once = false) {
            Invoke<T1,T2,T3>(ref func, param1, param2,param3, once);
        }

        /// <summary>
        /// Invoke the specified func.
        /// </summary>
        public static void Invoke<T1, T2,T3>(ref Action<T1, T2,T3> func, T1 param1, T2 param2, T3 param3, bool once = false) {
            if (func != null) {
                func(param1, param2,param3);
                if (once) {
                    func = null;
                }
            }
        }
        #endregion

        #region Json API
        /// <summary>
        /// Returns the ToString text of the value under the key, so numbers and booleans arrive as
        /// strings for the typed helpers below to parse; null data or an empty name gives empty.
        /// </summary>
        public static string JsonDataValue(JsonData data, string propertyName) {
            if (data==null || string.IsNullOrEmpty(propertyName)) {
                return string.Empty;
            }
            return data[propertyName].ToString();
        }

        /// <summary>
        /// Every typed JsonData reader goes through string parsing, so a non-numeric value yields 0
        /// instead of throwing.
        /// </summary>
        public static uint JsonDataUintValue(JsonData data, string propertyName) {          
            return ToUint(JsonDataValue(data, propertyName));
        }

        public static ushort JsonDataUshortValue(JsonData data, string propertyName) {
            return ToUshort(JsonDataValue(data, propertyName));
        }

        public static int JsonDataIntValue(JsonData data, string propertyName) {
            return ToInt(JsonDataValue(data, propertyName));
        }
        public static float JsonDataFloatValue(JsonData data, string propertyName) {
            return ToFloat(JsonDataValue(data, propertyName));
        }

        /// <summary>
        /// ToBool lowercases before comparing, so text such as "True" still reads as true.
        /// </summary>
        public static bool JsonDataBoolValue(JsonData data, string propertyName) {
            return ToBool(JsonDataValue(data, propertyName));
        }

        public static string JsonReaderStringValue(JsonReader reader) {
            // When the reader sits on a property name, one Read moves it onto that property's
            // value; on any other token the current value is used as it is.
            if (reader.Token == JsonToken.PropertyName) {
                reader.Read();
            }
            return reader.Value.ToString();
        }

        public static uint JsonReaderUintValue(JsonReader reader) {
            return ToUint(JsonReaderStringValue(reader));
        }

        public static ushort JsonReaderUshortValue(JsonReader reader) {
            return ToUshort(JsonReaderStringValue(reader));
        }

        public static bool JsonReaderBoolValue(JsonReader reader) {
            return ToBool(JsonReaderStringValue(reader));
        }

        public static int JsonReaderIntValue(JsonReader reader) {
            return ToInt(JsonReaderStringValue(reader));
        }
        public static float JsonReaderFloatValue(JsonReader reader) {
            return ToFloat(JsonReaderStringValue(reader));
        }

        /// <summary>
        /// Determines whether this instance is json reader property equal the specified reader, propertyName and tryNext.
        /// </summary>
        public static bool IsJsonReaderPropertyEqual(JsonReader reader, string propertyName, bool tryNext) {
            // The current token is tested before any Read, so a reader already on the wanted name
            // matches without moving. With tryNext the reader keeps reading until a match or the
            // end of input and stays on the matched name, ready for a JsonReader value helper.
            // Names match ignoring case at any nesting depth, and skipped tokens are consumed.
            do {
                if (reader.Token == JsonToken.PropertyName && IsStringEqual(reader.Value.ToString(), propertyName)) {
                    return true;
                }
            }
            while (tryNext && reader.Read());

            return false;
        }

        /// <summary>
        /// Determines whether this instance is json reader property equal the specified reader and propertyName.
        /// </summary>
        public static bool IsJsonReaderPropertyEqual(JsonReader reader, string propertyName) {
            // Always scans forward, so a false result means the reader has been read to the end.
            return IsJsonReaderPropertyEqual(reader, propertyName, true);
        }

        public static bool IsJsonReaderArrayStartToken(JsonReader reader) {
            // Compares the enum's name text, which matches the same tokens as
            // JsonToken.ArrayStart.
            return "ArrayStart" == reader.Token.ToString();
        }

        public static bool IsJsonReaderArrayEndToken(JsonReader reader) {
            return "ArrayEnd" == reader.Token.ToString();
        }

        public static bool IsJsonReaderObjectStartToken(JsonReader reader) {
            return "ObjectStart" == reader.Token.ToString();
        }

        public static bool IsJsonReaderObjectEndToken(JsonReader reader) {
            return "ObjectEnd" == reader.Token.ToString();
        }

        public static bool JsonReaderNull(JsonReader reader) {
            return reader.Token == JsonToken.Null;
        }
        #endregion

        #region Computation
        /// <summary>
        /// Floor of the base-2 logarithm by repeated halving: 10 gives 1 + Log2(5) = 2 + Log2(2) =
        /// 3 + Log2(1) = 3. value must be at least 1, since zero and negative values never reach
        /// the base case.
        /// </summary>
        static public int Log2(int value) {
            if (1 == value) {
                return 0;
            }

            return 1 + Log2(value >> 1);
        }

        public static object GetRandom(List<object> list) {
            if (list == null || list.Count == 0) {
                // Null or empty input returns a boxed int 0 rather than null, so callers cannot
                // tell it apart from a list that holds 0.
                return 0;
            }
            // The int Range excludes its upper bound, so indices run from 0 to Count-1.
            int iRandom = UnityEngine.Random.Range(0, list.Count);
            return list[iRandom];
        }

        public static object GetRandom(object[] array) {
            if (array == null || array.Length == 0) {
                return 0;
            }
            // A single element is returned without a draw, so Unity's random state does not
            // advance in that case.
            if (array.Length == 1) {
                return array[0];
            }
            int iRandom = UnityEngine.Random.Range(0, array.Length);
            return array[iRandom];
        }

        public static bool IsRandomInRange(float val) {
            // Draws an integer from 0 to 99, so val works as a percentage chance: 30 passes 30
            // times in 100. With a fraction such as 30.5, draws 0 to 30 pass, which gives 31%.
            // Values of 0 or below never pass, and 100 or above always do.
            return UnityEngine.Random.Range(0, 100) < val;
        }

        public static bool IsRandomInRange(int val) {
            return UnityEngine.Random.Range(0, 100) < val;
        }

        public static float DistanceMagnitude(Vector3 p1, Vector3 p2) {
            // The Vector3 arguments are copies, so zeroing y affects only this call; the result is
            // the distance on the XZ plane, e.g. (0,5,0) to (3,0,4) gives 5.
            p1.y = p2.y = 0;
            Vector3 v3 = p1 - p2;
            return v3.magnitude;
        }

        public static bool Approximately(float a, float b) {
            // Mathf.Approximately compares within a tolerance that scales with the values'
            // magnitude.
            return Mathf.Approximately(a, b);
        }

        public static bool Approximately(Vector2 v1, Vector2 v2) {
            return Approximately(v1.x, v2.x) && Approximately(v1.y, v2.y);
        }

        public static bool Approximately(Vector3 v1, Vector3 v2) {
            return Approximately(v1.x, v2.x) && Approximately(v1.y, v2.y) && Approximately(v1.z, v2.z);
        }

        public static void ScaleRect(ref Rect r, Vector2 scale) {
            ScaleRect(ref r, scale.x, scale.y);
        }

        public static void ScaleRect(ref Rect r, float scaleX, float scaleY) {
            // The center is saved before resizing and restored after, so the rect grows or shrinks
            // around its middle: (0,0,10,10) scaled by 2 becomes (-5,-5,20,20).
            Vector2 c = r.center;
            r.width *= scaleX;
            r.height *= scaleY;
            r.center = c;
        }

        public static float Linear(float f1, float f2, float factor) {
            // factor is not clamped: 0 gives f1, 1 gives f2, and values outside 0 to 1
            // extrapolate, so Linear(0,10,1.5) is 15.
            return f1 * (1 - factor) + f2 * factor;
        }

        public static Vector2 Linear(Vector2 v1, Vector2 v2, float factor) {
            return v1 * (1 - factor) + v2 * factor;
        }

        public static Vector3 Linear(Vector3 v1, Vector3 v2, float factor) {
            return v1 * (1 - factor) + v2 * factor;
        }

        /// <summary>
        /// All color channels, alpha included, blend the same way and may leave 0 to 1 when factor
        /// does.
        /// </summary>
        public static Color Linear(Color c1, Color c2, float factor) {
            return c1 * (1 - factor) + c2 * factor;
        }

        public static Quaternion Linear(Quaternion q1, Quaternion q2, float factor) {
            // Unlike the other overloads this uses Slerp, which clamps factor to 0 to 1 and
            // follows the arc between the rotations.
            return Quaternion.Slerp(q1, q2, factor);
        }

        public static float Sign2(Vector2 v1, Vector2 v2) {
            // The z component of the 2D cross product: positive when v2 lies counterclockwise of
            // v1, negative when clockwise, zero when parallel; (1,0) and (0,1) give 1.
            return v1.x * v2.y - v1.y * v2.x;



        }
        public static float Sign3(Vector2 v1, Vector2 v2, Vector3 v3) {
            // The same cross product taken with v3 as origin, which gives the orientation of the
            // triangle v3, v1, v2; only v3's x and y are used. v1 (1,0), v2 (0,1), v3 (0,0) gives
            // 1.
            return (v1.x - v3.x) * (v2.y - v3.y) - (v2.x - v3.x) * (v1.y - v3.y);
        }

        public static float WrapAngle(float f) {
            // Brings the angle into -180 to 180 in whole turns: 540 becomes 180 and -190 becomes
            // 170, while 180 and -180 stay as they are. Each loop pass removes one turn, so huge
            // values take many iterations.
            while (f > 180) {
                f -= 360;
            }
            while (f < -180) {
                f += 360;
            }
            return f;
        }
        #endregion
        #region Encryption


        public static string Encrypt(string s, string key) {
            // The text is UTF-8 encoded, with null or empty input turned into a zero-length array,
            // then encrypted and returned as Base64 so it fits in a string; Decrypt(string,
            // string) reverses each step.
            return Convert.ToBase64String(Encrypt(StringToUtf8Bytes(s) ?? new byte[0], StringToUtf8Bytes(key)));
        }

        public static byte[] Encrypt(byte[] bytes, string key) {
            return Encrypt(bytes, StringToUtf8Bytes(key));
        }

        public static byte[] Encrypt(byte[] bytes, byte[] keyBytes) {
            byte[] result = null;
            using (var des = new RijndaelManaged()) {
                // The key bytes must have a valid Rijndael key length of 16, 24 or 32 bytes, or
                // setting Key throws; a 16-character ASCII key gives 16 bytes. ECB takes no IV, so
                // only the key must be shared between Encrypt and Decrypt.
                des.Key = keyBytes;
                des.Mode = CipherMode.ECB;
                // PKCS7 pads to the 16-byte block, so the output length is the next multiple of 16
                // above the input length: 5 bytes become 16, and 16 bytes become 32.
                des.Padding = PaddingMode.PKCS7;
                using (var ice = des.CreateEncryptor()) {
                    result = ice.TransformFinalBlock(bytes, 0, bytes.Length);
                }
            }
            return result;
        }

        public static string Decrypt(string s, string key) {
            // The input must be Base64 text from the string Encrypt. A wrong key or altered data
            // usually fails the padding check and throws CryptographicException.
            return Utf8BytesToString(Decrypt(Convert.FromBase64String(s), StringToUtf8Bytes(key)));
        }

        public static byte[] Decrypt(byte[] bytes, string key) {
            return Decrypt(bytes, StringToUtf8Bytes(key));
        }

        public static byte[] Decrypt(byte[] bytes, byte[] keyBytes) {
            byte[] result = null;
            using (var des = new RijndaelManaged()) {
                // Key, mode and padding must match the Encrypt overload exactly, or the blocks and
                // padding cannot be undone.
                des.Key = keyBytes;
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                using (var ice = des.CreateDecryptor()) {
                    result = ice.TransformFinalBlock(bytes, 0, bytes.Length);
                }
            }
            return result;

        }
        #endregion

        #region Time
        /// <summary>
        /// 将秒数格式化为24小时制
        /// </summary>
        public static string Sec2Hour24Format(uint totalSeconds) {
            // Hours are not wrapped at 24, so 90061 seconds gives "25:01:01". Below one hour the
            // hours field is dropped, so 125 gives "02:05".
            TimeSpan time = new TimeSpan(0, 0, (int)totalSeconds);
            if (time.TotalHours >= 1) {
                return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
            }
            else {
                return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
            }
        }

        public static string HourMinuteSecFromSeconds(int totalSeconds, string format) {
            // Plain integer division: 3725 gives 1, 2 and 5. format must use the placeholders {0},
            // {1} and {2}, and any it leaves out are ignored.
            int h = totalSeconds / 3600;
            int m = (totalSeconds % 3600) / 60;
            int s = (totalSeconds % 3600) % 60;
            return string.Format(format, h, m, s);
        }

        /// <summary>
        /// To the data time.
        /// </summary>
        public static DateTime ToDataTime(string s) {
            if (string.IsNullOrEmpty(s)) {
                return DateTime.MinValue;
            }

            try {
                DateTime result;
                // DateTime.MinValue stands in for empty or unparsable text; parsing follows the
                // current culture.
                return DateTime.TryParse(s, out result) ? result : DateTime.MinValue;
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// 返回当前时间 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string GetNowTime() {
            // Local clock time; HH gives 24-hour hours.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
        /// <summary>
        /// 秒数转化为时间
        /// </summary>
        public static DateTime GetDateTime(uint seconds) {
            // ToLocalTime treats the unspecified-kind epoch as UTC, so the result is in local
            // time.
            return new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime().AddSeconds(seconds);
        }

        public static uint GetDay(this uint seconds) {
            // Shifts by eight hours before dividing by 86400, so day numbers change at 16:00 UTC:
            // 57599 is day 0 and 57600 is day 1.
            uint oneDaySecond = 3600 * 24;
            return (((seconds + 8 * 3600) / oneDaySecond));
        }

        public static bool IsTheSameDay(uint second1, uint second2) {
            uint oneDaySecond = 3600 * 24;
            // Uses the same eight-hour shift as GetDay, so 57599 and 57600 fall on different days.
            return ((second1 + 8 * 3600) / oneDaySecond) == ((second2 + 8 * 3600) / oneDaySecond);
        }

        /// <summary>
        /// Determines whether this instance is the top of the hour.
        /// </summary>
        public static bool IsTheTopOfTheHour(this uint seconds, uint adjustment = 0) {
            // adjustment changes the period rather than shifting it. With 0, 7200 is true and 7201
            // false; with 1, only multiples of 3601 match. Zero seconds is always true.
            return (seconds % (3600 + adjustment) == 0);
        }

        /// <summary>
        /// Determines whether this instance is the top of the day
        /// </summary>
        public static bool IsTheTopOfTheDay(uint seconds) {
            uint oneDaySecond = 3600 * 24;

            // Uses the same shift as GetDay, so this is true exactly when seconds is 57600 plus a
            // whole number of days, e.g. 57600 or 144000.
            return ((seconds + 8 * 3600) % oneDaySecond == 0);
        }

        #endregion

        #region HTML

        public static string EscapeUriString(string value) {
            return WWW.EscapeURL(value);
        }     
        #endregion
    }
}

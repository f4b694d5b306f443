/*
 * Holds an INI file in memory as an ordered map from section name to an ordered map of keys and
 * values. The constructor loads the file, and OutputFile writes it back. Load treats [name] lines
 * as sections and key=value lines under them as entries; the write, clear and delete methods
 * change only memory until OutputFile rewrites the whole file with the stored path and encoding. A
 * failed load does not throw: LoadOk stays false, InitialException keeps the error and the
 * instance starts empty. Comment lines and text before the first section are not kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace TriggerAction.CommonHelpers
{
    public class InifileManager
    {
        /// <summary>
        /// Maps each section name to an OrderedDictionary of keys and values. Both levels keep
        /// insertion order, which OutputFile reproduces, and key lookups are case-sensitive.
        /// </summary>
        private OrderedDictionary _iniData = new OrderedDictionary();
        /// <summary>
        /// Section names in the order they were first seen, returned by
        /// GetPrivateProfileSectionNames; each path that adds a new section to _iniData also adds
        /// its name here once.
        /// </summary>
        private List<string> _keyList = new List<string>();
        /// <summary>
        /// Matches a whole line that starts with [ and ends with ]. Nothing is trimmed, so an
        /// indented [x] is not a section, and the text between the brackets becomes the name
        /// unchanged.
        /// </summary>
        private static readonly Regex SECTION_PATTERN = new Regex(@"^\[(.*)\]$");

        private string m_path;
        private Encoding m_encoding;


        /// <summary>
        /// InitFile管理クラスを初期化し，対象となるInitファイルを読み込みます
        /// </summary>
        /// <param name="path">Initファイルのファイル名を含めたフルパス</param>
        /// <param name="encoding">読み込みするEncoding</param>
        public InifileManager(string path, Encoding encoding)
        {
            this.LoadOk = false;
            try
            {
                // Path and encoding are stored before Load, so OutputFile can still write to the
                // same file after a failed load.
                m_path = path;
                m_encoding = encoding;
                Load(path, encoding);
                this.LoadOk = true;
            }
            catch (Exception ex)
            {
                InitialException = ex;
                // Both collections are cleared, so a partly read file leaves no sections behind.
                _keyList.Clear();
                _iniData.Clear();
            }
        }

        /// <summary>
        /// InitFile管理クラスを初期化し，対象となるInitファイルを読み込みます
        /// </summary>
        /// <param name="path">Initファイルのファイル名を含めたフルパス</param>
        public InifileManager(string path)
            : this(path, new UTF8Encoding(false))
        {
        }


        /// <summary>
        /// InitFileを読み込みます
        /// </summary>
        /// <param name="path">Initファイルのファイル名を含めたフルパス</param>
        private void Load(string path, Encoding encode)
        {
            using (StreamReader sr = new StreamReader(path, encode))
            {
                string line = string.Empty;
                // 現在読み込み中のセクション
                OrderedDictionary nowSection = null;

                // 行がnullになるまで読み込む
                while ((line = sr.ReadLine()) != null)
                {
                    Match m = SECTION_PATTERN.Match(line);
                    if (m.Success)
                    {
                        // セクション定義だった場合
                        nowSection = new OrderedDictionary();
                        // A repeated section name gets a fresh dictionary that replaces the
                        // earlier one, so only keys after its last occurrence survive, while
                        // _keyList keeps the name once at its first position.
                        string sectionName = m.Groups[1].Value;
                        if (!_iniData.Contains(sectionName))
                            _keyList.Add(sectionName);
                        _iniData[sectionName] = nowSection;
                    }
                    else if (nowSection != null)
                    {
                        // " = "でIniFileの行を分ける（最初の=のみ有効）
                        string[] keyValues = line.Split(new char[] { '=' }, 2);

                        // Splitting at most once keeps later equals signs in the value, so a=b=c
                        // gives key a and value b=c; lines without = are ignored.
                        if (keyValues.Length == 2)
                        {
                            // trim()を使用し，文字列の前後にあるホワイトスペースを削除
                            string key = keyValues[0].Trim();
                            string val = keyValues[1].Trim();

                            // キーの文字数が0文字，または"#"で始まっていたらコメントとみなして登録しない
                            if (key.Length != 0 && !key.StartsWith("#"))
                            {
                                // A repeated key overwrites the earlier value and keeps its first
                                // position.
                                nowSection[key] = val;
                            }
                        }
                    }
                }
            }
        }

        #region 外部に公開するプロパティ
        /// <summary>
        /// 特定のセクション内の特定キー(key)を返す．存在しない場合，初期値(defval)を返す．
        /// </summary>
        /// <param name="sectionName">セクション名</param>
        /// <param name="keyName">キー名</param>
        /// <param name="defaultValue">初期値</param>
        /// <returns></returns>
        public string GetPrivateProfileString(string sectionName, string keyName, string defaultValue = "")
        {
            if (_iniData.Contains(sectionName) &&
                ((OrderedDictionary)_iniData[sectionName]).Contains(keyName))
            {
                return (string)((OrderedDictionary)_iniData[sectionName])[keyName];
            }
            return defaultValue;
        }

        /// <summary>
        /// 特定のセクション内の特定キー(key)を返す．存在しない場合，初期値(defval)を返す．
        /// </summary>
        /// <param name="sectionName">セクション名</param>
        /// <param name="keyName">キー名</param>
        /// <param name="defaultValue">初期値</param>
        /// <returns></returns>
        public int GetPrivateProfileInt(string sectionName, string keyName, int defaultValue = 0)
        {
            // Reads the text value and parses it with int.TryParse; a missing key, an empty value
            // or text such as 1.5 returns defaultValue.
            string val = GetPrivateProfileString(sectionName, keyName, "");
            int valInt;
            if (int.TryParse(val, out valInt))
            {
                return valInt;
            }
            return defaultValue;
        }

        /// <summary>
        /// セクション一覧を返す．
        /// </summary>
        /// <returns>セクション配列</returns>
        public string[] GetPrivateProfileSectionNames()
        {
            return _keyList.ToArray();
        }
        #endregion

        /// <summary>
        /// 特定のセクション内の特定キー(key)に文字列を書き込む．
        /// </summary>
        /// <param name="sectionName">セクション名</param>
        /// <param name="keyName">キー名</param>
        /// <param name="value">書き込む新しい値</param>
        public void WritePrivateProfileString(string sectionName, string keyName, string value)
        {
            // An existing key is removed and added again, which moves it to the end of its section
            // and so changes its line position in the output file.
            OrderedDictionary section;

            // 指定したセクションがIniFileに存在しなかった場合，セクションを新規作成
            if (!_iniData.Contains(sectionName))
            {
                // A new section is appended to the end of both collections and is therefore
                // written last.
                section = new OrderedDictionary();
                _iniData.Add(sectionName, section);
                _keyList.Add(sectionName);
            }
            else
            {
                section = (OrderedDictionary)_iniData[sectionName];
            }

            // 指定したキーが既に存在した場合は，いったん削除する
            if (section.Contains(keyName))
                section.Remove(keyName);

            // 値を追加あるいは置き換える
            section.Add(keyName, value);
        }

        /// <summary>
        /// 特定のセクション内のキーをすべて削除する．
        /// </summary>
        /// <param name="sectionName">セクション名</param>
        public void ClearSection(string sectionName)
        {

            // 指定したセクションがIniFileに存在する場合のみ
            if (_iniData.Contains(sectionName))
            {
                OrderedDictionary section = (OrderedDictionary)_iniData[sectionName];
                // The section itself stays, so OutputFile still writes its [name] line with no
                // keys under it.
                section.Clear();
            }
        }

        /// <summary>
        /// 特定のセクション内の指定したキーを削除する．
        /// </summary>
        /// <param name="sectionName">セクション名</param>
        /// <param name="keyName">キー名</param>
        public void DeletePrivateProfileString(string sectionName, string keyName)
        {
            // 指定したセクションがIniFileに存在しなかった場合
            if (!_iniData.Contains(sectionName))
                return;

            // セクションが見つかったので取得
            OrderedDictionary section = (OrderedDictionary)_iniData[sectionName];

            // Removing a key that is not there does nothing.
            if (section.Contains(keyName))
                section.Remove(keyName);
        }

        /// <summary>
        /// True only when the constructor's Load call finished without throwing.
        /// </summary>
        public bool LoadOk { get; private set; }

        public Exception InitialException { get; private set; }


        /// <summary>
        /// 実際にIniファイルとして書き出す操作. 途中で落ちたらファイルが消える
        /// </summary>
        public void OutputFile()
        {
            // Each section is written as [name] followed by its key=value lines in stored order;
            // comment lines, blank lines and the whitespace trimmed during Load are not restored.
            using (FileStream stream = System.IO.File.Open(m_path, FileMode.Create))
            using (StreamWriter writer = new StreamWriter(stream, m_encoding))
            {
                foreach (DictionaryEntry section in _iniData)
                {
                    // セクション名出力
                    writer.WriteLine(@"[{0}]", section.Key);
                    // キー出力
                    foreach (DictionaryEntry pair in (OrderedDictionary)section.Value)
                        writer.WriteLine(@"{0}={1}", pair.Key, pair.Value);
                }
                stream.Flush();
            } // usingは記述した順番と逆順に閉じる
        }
    }
}

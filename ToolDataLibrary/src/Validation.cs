/*
 * Checks a value against a caller-supplied regular expression and extracts the part captured by a
 * group named valid.
 */
using System.Text.RegularExpressions;

namespace ToolDataLibrary
{
    public class Validation
    {
        public Validation()
        {
        }

        #region 入力チェック共通メソッド

        /// <summary>
        /// 共通入力チェックメソッド
        /// </summary>
        /// <param name="regexPattern">正規表現</param>
        /// <param name="value">チェック対象値</param>
        /// <param name="validValue">出力テキスト</param>
        /// <returns>正規表現にマッチしない場合true、マッチする場合false</returns>
        public static bool InputValidation(string regexPattern, string value, ref string validValue)
        {
            bool returnObj;

            //入力チェック対象に対象外文字が含まれている場合、returnTrue=true
            Regex regex = new Regex(regexPattern);
            // True means the value does not match and validValue is left unchanged; false means it
            // matched and validValue receives the valid group. Example: pattern ^(?<valid>[0-9]+)$
            // with 123 returns false and sets validValue to 123, while 12a returns true.
            if (!regex.IsMatch(value))
            {
                returnObj = true;
            }
            else
            {
                //検索を行い、結果を出力
                Match m = regex.Match(value);
                //入力チェック対象から対象外文字を取り除いた値を出力値に編集
                validValue = m.Groups["valid"].Value;
                // A pattern without a group named valid still matches but sets validValue to an
                // empty string.
                returnObj = false;
            }

            return returnObj;
        }

        #endregion
    }
}

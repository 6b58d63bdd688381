/*
 * Turns strings into Base64 text and back with DES, using one fixed key constant for both
 * directions. Encrypt encodes the string as UTF-8, pushes the bytes through a write-mode
 * CryptoStream into memory and Base64-encodes the result. Decrypt reverses each step with a
 * read-mode CryptoStream and a UTF-8 reader. Both methods derive Key and IV from the same constant
 * through ResizeByteArray, so a value decrypts only while that constant and that derivation stay
 * unchanged.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace ToolDataLibrary
{
    public static class Crypt
    {
        // 暗号化キー
        private const string KEY = "YOUR_KEY_HERE";

        // キーを元に暗号化する
        public static string Encrypt(string src)
        {
            // An empty string maps to an empty string without touching DES; a null argument throws
            // here, since Length is read directly.
            if (src.Length <= 0)
            {
                return (string.Empty);
            }

            // 文字列をバイト型配列に変換
            byte[] srcBytes = Encoding.UTF8.GetBytes(src);

            // DES暗号サービスプロバイダの取得
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // キーを取得
            byte[] bKey = Encoding.UTF8.GetBytes(KEY);

            // キーをDES暗号のサイズに調整してDES暗号に格納
            des.Key = ResizeByteArray(bKey, des.Key.Length);
            // DES takes an 8-byte Key and an 8-byte IV, so both are fitted from the same bytes and
            // end up identical; Decrypt must repeat this exact derivation.
            des.IV = ResizeByteArray(bKey, des.IV.Length);

            // 暗号化した値を格納するためのメモリストリームの生成
            MemoryStream msEncrypted = new MemoryStream();

            // 暗号化オブジェクトの作成
            ICryptoTransform desEncrypt = des.CreateEncryptor();

            // 対象メモリストリームと暗号化オブジェクトを指定して、
            // CryptoStreamクラスのインスタンスを生成
            CryptoStream cryptStreamEncr = new CryptoStream(msEncrypted, desEncrypt, CryptoStreamMode.Write);

            // 暗号化ストリームに暗号化するデータのバイト配列を書き込む
            cryptStreamEncr.Write(srcBytes, 0, srcBytes.Length);

            // ファイナルブロック処理
            cryptStreamEncr.FlushFinalBlock();

            // 暗号化されたデータを取得
            byte[] encryptBytes = msEncrypted.ToArray();
           
            // 解放処理
            cryptStreamEncr.Close();
            msEncrypted.Close();
            
            // Base64形式の文字列に変換する 
            return Convert.ToBase64String(encryptBytes);
        }

        // キーを元に復号化する
        public static string Decrypt(string src)
        {
            // Input must be Base64 text such as Encrypt produces; malformed text throws
            // FormatException from Convert.FromBase64String below, and nothing in this method
            // catches it.
            if (src.Length <= 0)
            {
                return (string.Empty);
            }

            // DES暗号サービスプロバイダの取得
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            
            // キーを取得
            byte[] bKey = Encoding.UTF8.GetBytes(KEY);

            // キーをDES暗号のサイズに調整してDES暗号に格納
            des.Key = ResizeByteArray(bKey, des.Key.Length);
            des.IV = ResizeByteArray(bKey, des.IV.Length);
            
            // Base64形式の文字列からバイト型配列に変換
            byte[] srcBytes = Convert.FromBase64String(src);

            // 復号化した値を格納するためのメモリストリームの生成        
            MemoryStream msClear = new MemoryStream(srcBytes);

            // 復号化オブジェクトの作成
            ICryptoTransform desDecrypt = des.CreateDecryptor();

            // 対象メモリストリームと暗号化オブジェクトを指定して、
            // CryptoStreamクラスのインスタンスを生成
            CryptoStream cryptStreamDecr = new CryptoStream(msClear, desDecrypt, CryptoStreamMode.Read);

            // 暗号化復号たデータを読み取るためのストリームリーダを生成
            StreamReader readerBytes = new StreamReader(cryptStreamDecr, Encoding.UTF8);

            // 残りを全部を文字列に変換する
            string resultString = readerBytes.ReadToEnd();

            // 解放処理
            readerBytes.Close();
            cryptStreamDecr.Close();
            msClear.Close();

            return (resultString);
        }

        // リサイズ用関数
        // ※newSizeの方が大きい時は現物の値の後はスルー。
        // 　newSizeの方が小さい時は指定された配列に追加していく。
        // 　最初の配列の長さ以上の時は先頭からのたす算で対応。
        private static byte[] ResizeByteArray(byte[] bytes, int newSize)
        {
            // Fits a byte array to newSize. Shorter input is copied and the rest stays zero;
            // longer input is folded with XOR so every byte still counts. Example with 10 input
            // bytes and newSize 8: bytes 0 to 7 fill tmp[0] to tmp[7], then byte 8 is XORed into
            // tmp[0] and byte 9 into tmp[1].
            byte[] tmp = new byte[newSize];
            if (bytes.Length <= newSize)
            {
                // 現物よりサイズが大きいのでコピーして、スルー。
                for (int i = 0; i < bytes.Length; i++)
                    tmp[i] = bytes[i];
            }
            else
            {
                // サイズが小さいので、追加。
                int index = 0;
                // index wraps to 0 each time it reaches newSize, so input byte i lands at position
                // i mod newSize.
                for (int i = 0; i < bytes.Length; i++)
                {
                    // 再スタート
                    if (index >= newSize)
                        index = 0;
                    // たす算。
                    tmp[index++] ^= bytes[i];
                }
            }
            return tmp;
        }
    }
}

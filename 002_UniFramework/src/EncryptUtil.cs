/*
 * Encrypts and decrypts a MemoryStream in place in 8-byte blocks, using a 16-round routine built
 * on the static key and delta. Encrypt and Decrypt first set the shared reader and writer, then
 * call the block handler until the end of the stream, and finally reset Position. The text helpers
 * convert strings to UTF-8 bytes and pass them through these calls.
 */
using System.IO;
using System.Text;
using UnityEngine;
public static class EncryptUtil
{
    /// <summary>
    /// Used by the handlers. They are set only while one Encrypt or Decrypt call runs and are
    /// cleared afterwards.
    /// </summary>
    static BinaryReader reader;
    static BinaryWriter write;

    public static void Decrypt(MemoryStream buffer, int offset = 0)
    {
        buffer.Position = offset;
        reader = new BinaryReader(buffer);
        write = new BinaryWriter(buffer);

        // Each pass consumes one 8-byte block. When the length is a multiple of 8, the last pass
        // leaves Position at Length, and an empty stream runs no pass.
        while (buffer.Position < buffer.Length - 1)
        {
            DecryptHandler(buffer);
        }

        buffer.Position = offset;
        reader = null;
        write = null;
    }

    static void DecryptHandler(MemoryStream buffer)
    {
        // Starts at delta times 16 (modulo 2^32), the sum reached after the 16 encryption rounds,
        // so these rounds undo Encrypt's in reverse order.
        uint sum = delta << 4;
        uint v0 = reader.ReadUInt32();
        uint v1 = reader.ReadUInt32();
        for (int j = 0; j < 16; j++)
        {
            v1 -= ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);
            v0 -= ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
            sum -= delta;
        }
        // Reading moved Position forward by 8, so stepping back makes the writes overwrite the
        // same block.
        buffer.Position -= 8;
        write.Write(v0);
        write.Write(v1);
    }
    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="buffer"></param>
    public static void Encrypt(MemoryStream buffer)
    {
        //每8个字节为一组进行加密
        buffer.Position = 0;
        reader = new BinaryReader(buffer);
        write = new BinaryWriter(buffer);

        // Pads the stream with zero bytes to a multiple of 8, so 13 bytes become (13+7)&~7 = 16.
        buffer.SetLength((buffer.Length + 7) & (~7u));

        while (buffer.Position < buffer.Length - 1)
        {
            EncryptHandler(buffer);
        }

        buffer.Position = 0;
        reader = null;
        write = null;
    }
    static void EncryptHandler(MemoryStream buffer)
    {
        uint v0 = reader.ReadUInt32();
        uint v1 = reader.ReadUInt32();
        uint sum = 0;
        for (int i = 0; i < 16; i++)
        {
            sum += delta;
            v0 += ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
            v1 += ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);
        }
        buffer.Position -= 8;
        write.Write(v0);
        write.Write(v1);
    }

    static uint[] key = { 0x0, 0x0, 0x0, 0x0 };
    static uint delta = 0x9E3179B9;

    public static void EncryptTextToFile(string saveText, string savePath)
    {
        //保存的数据转成字节数组
        byte[] data = System.Text.Encoding.UTF8.GetBytes(saveText);
        //把字节数组写入内存流中
        MemoryStream ms = new MemoryStream();
        ms.Write(data, 0, data.Length);
        string directory = Path.GetDirectoryName(savePath);
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        //对内存流进行加密
        EncryptUtil.Encrypt(ms);
        //获取内存流中所有的字节
        byte[] encryptedData = ms.ToArray();
        //把内存流中所有字节写to文件中
        File.WriteAllBytes(savePath, encryptedData);
    }

    public static string DecryptTextFromFile(string savePath)
    {
        if (File.Exists(savePath))
        {
            #region 加密存储 读取加密文件 解密
            //先把文件byte读取到流中
            MemoryStream decryptMs = new MemoryStream(File.ReadAllBytes(savePath));
            EncryptUtil.Decrypt(decryptMs, 0);
            //流转字符串
            return System.Text.Encoding.UTF8.GetString(decryptMs.ToArray());
            #endregion
        }
        // A missing file gives an empty string instead of an exception.
        return "";
    }

    #region Text 字符串加密解密

    public static string EncryptText(string text)
    {
        byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
        MemoryStream ms = new MemoryStream();
        ms.Write(data, 0, data.Length);
        EncryptUtil.Encrypt(ms);
        // Encrypt leaves Position at 0, so the reader reads the whole padded result.
        var sr = new StreamReader(ms, System.Text.Encoding.UTF8);
        return sr.ReadToEnd();
    }

    public static string DecryptText(string text)
    {
        byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
        MemoryStream ms = new MemoryStream(data);
        ms.Write(data, 0, data.Length);
        EncryptUtil.Decrypt(ms, 0);
        var sr = new StreamReader(ms, System.Text.Encoding.UTF8);
        return sr.ReadToEnd();
    }
    #endregion
}

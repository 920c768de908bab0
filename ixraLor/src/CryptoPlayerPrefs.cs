/*
 * Integers kept in PlayerPrefs under the SHA-256 of their key, AES-encrypted and stored as base64
 * strings; a key never set reads as the default.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

namespace ixraLor
{
	public static class CryptoPlayerPrefs
	{
		private static readonly Aes _aes = Aes.Create();

		static CryptoPlayerPrefs()
		{
			_aes.Key = SHA256.HashData(System.Text.Encoding.UTF8.GetBytes("ixraLor.CryptoPlayerPrefs"));
		}

		public static int GetInt(string key, int defaultValue)
		{
			byte[] hash = Hash(key);
			string name = Convert.ToHexString(hash);
			if (!PlayerPrefs.HasKey(name))
			{
				return defaultValue;
			}
			return BitConverter.ToInt32(_aes.DecryptCbc(Convert.FromBase64String(PlayerPrefs.GetString(name)), hash[..16]), 0);
		}

		public static void SetInt(string key, int value)
		{
			byte[] hash = Hash(key);
			PlayerPrefs.SetString(Convert.ToHexString(hash), Convert.ToBase64String(_aes.EncryptCbc(BitConverter.GetBytes(value), hash[..16])));
		}

		/// <summary>
		/// The key's hash names the pref, and its first 16 bytes are the value's IV.
		/// </summary>
		private static byte[] Hash(string key)
		{
			return SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(key));
		}
	}
}

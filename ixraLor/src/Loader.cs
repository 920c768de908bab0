/*
 * Loads resources by path, keeps one material per shader and texture pair, and reads the config
 * list into the UIVariable and MiscVariable settings it names.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace ixraLor
{
	public static class Loader
	{
		private static Dictionary<string, Material> _materials = new Dictionary<string, Material>();

		/// <summary>
		/// Records are "name value": a public static float, int, bool or string field of UIVariable
		/// or MiscVariable and its value. A token naming no field is skipped.
		/// </summary>
		public static void LoadConfig()
		{
			string[] tokens = Text.GetTokens(LoadText("config"));
			if (tokens == null)
			{
				return;
			}

			for (int i = 0; i + 1 < tokens.Length; ++i)
			{
				FieldInfo field = typeof(UIVariable).GetField(tokens[i]) ?? typeof(MiscVariable).GetField(tokens[i]);
				if (field != null)
				{
					field.SetValue(null, System.Convert.ChangeType(tokens[++i], field.FieldType, CultureInfo.InvariantCulture));
				}
			}
		}

		public static string LoadText(string name)
		{
			TextAsset asset = Resources.Load(name) as TextAsset;
			return asset ? asset.text : null;
		}

		public static AudioClip LoadAudio(string name)
		{
			return Resources.Load(name) as AudioClip;
		}

		/// <summary>
		/// A null texture name gives a material without a texture.
		/// </summary>
		public static Material LoadMaterial(string shader, string texture)
		{
			string key = shader + "/" + texture;
			Material material;
			if (!_materials.TryGetValue(key, out material))
			{
				material = new Material(Shader.Find(shader));
				if (texture != null)
				{
					material.mainTexture = Resources.Load(texture) as Texture;
				}
				_materials.Add(key, material);
			}
			return material;
		}

		public static GameObject LoadPrefab(string name)
		{
			return Object.Instantiate(Resources.Load(name)) as GameObject;
		}

		public static void Clear()
		{
			_materials.Clear();
		}
	}
}

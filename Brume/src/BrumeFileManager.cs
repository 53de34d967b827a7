using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Brume {
	/// <summary>
	/// Directory information.
	/// </summary>
	public class BrumeDirectoryInfo {
		/// <summary>
		/// Dir name.
		/// </summary>
		private string name;

		/// <summary>
		/// Recurse?
		/// </summary>
		private bool recurse;

		/// <summary>
		/// Autoload?
		/// </summary>
		private bool autoload;

		/// <summary>
		/// Directory name.
		/// </summary>
		public string Name {
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Recurse ?
		/// </summary>
		public bool Recurse {
			get { return recurse; }
			set { recurse = value; }
		}

		/// <summary>
		/// Autoload ?
		/// </summary>
		public bool Autoload {
			get { return autoload; }
			set { autoload = value; }
		}
	}

	/// <summary>
	/// File manager class.
	/// </summary>
	public static class BrumeFileManager {
		/// <summary>
		/// Directories to lookup.
		/// </summary>
		private static Dictionary<BrumeDirectoryType, List<BrumeDirectoryInfo>> _Directories = new Dictionary<BrumeDirectoryType, List<BrumeDirectoryInfo>>(5);


		#region CLEAR DIRECTORIES
		/// <summary>
		/// Clear dirs for type.
		/// </summary>
		/// <param name="type">Type.</param>
		private static void ClearDirsForType(BrumeDirectoryType type) {
			// Replaces the list with an empty one; types never registered are left missing.
			if (_Directories.ContainsKey(type)) _Directories[type] = new List<BrumeDirectoryInfo>(5);
		}

		/// <summary>
		/// Clear dirs for meshes.
		/// </summary>
		public static void ClearDirsForMeshes() {
			ClearDirsForType(BrumeDirectoryType.MESHES);
		}

		/// <summary>
		/// Clear dirs for textures.
		/// </summary>
		public static void ClearDirsForTextures() {
			ClearDirsForType(BrumeDirectoryType.TEXTURES);
		}

		/// <summary>
		/// Clear dirs for sounds.
		/// </summary>
		public static void ClearDirsForSounds() {
			ClearDirsForType(BrumeDirectoryType.SOUNDS);
		}

		/// <summary>
		/// Clear dirs for musics.
		/// </summary>
		public static void ClearDirsForMusics() {
			ClearDirsForType(BrumeDirectoryType.MUSICS);
		}

		/// <summary>
		/// Clear dirs for data.
		/// </summary>
		public static void ClearDirsForData() {
			ClearDirsForType(BrumeDirectoryType.DATA);
		}

		#endregion CLEAR DIRECTORIES
		
		
		#region ADD DIRECTORIES

		/// <summary>
		/// Add dir for type.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="dir">Directory name.</param>
		/// <param name="recurse">Recurse.</param>
		/// <param name="autoload">Autoload.</param>
		private static void AddDirForType(BrumeDirectoryType type, string dir, bool recurse, bool autoload) {
			// Lists are created when first needed, so an unregistered type stays missing rather
			// than empty.
			if (!_Directories.ContainsKey(type)) {
				List<BrumeDirectoryInfo> list = new List<BrumeDirectoryInfo>(5);
				_Directories.Add(type, list);
			}
			// Normalises separators and adds a trailing slash, so the duplicate check and path
			// joins behave the same for "a\b" and "a/b/".
			dir = dir.Replace("\\", "/");
			if(!dir.EndsWith("/")) dir += "/";
			bool alreadyAdded = false;
			foreach(BrumeDirectoryInfo dirinfo in _Directories[type]) {
				if(dirinfo.Name == dir) {
					alreadyAdded = true;
					break;
				}
			}
			// Directories that do not exist, or were already registered, are ignored without an
			// error.
			if(!alreadyAdded && Directory.Exists(dir)) {
				BrumeDirectoryInfo dirinfo = new BrumeDirectoryInfo();
				dirinfo.Name = dir;
				dirinfo.Recurse = recurse;
				dirinfo.Autoload = autoload;
				_Directories[type].Add(dirinfo);
			}
		}

		/// <summary>
		/// Add dir for meshes (recurse = true and autoload = false).
		/// </summary>
		/// <param name="dir">Dir.</param>
		public static void AddDirForMeshes(string dir) {
			AddDirForMeshes(dir, true, false);
		}

		/// <summary>
		/// Add dir for meshes.
		/// </summary>
		/// <param name="dir">Dir.</param>
		/// <param name="recurse">Recurse?</param>
		/// <param name="autoload">Autoload?</param>
		public static void AddDirForMeshes(string dir, bool recurse, bool autoload) {
			AddDirForType(BrumeDirectoryType.MESHES, dir, recurse, autoload);
		}

		/// <summary>
		/// Add dir for textures (recurse = true and autoload = false).
		/// </summary>
		/// <param name="dir">Dir.</param>
		public static void AddDirForTextures(string dir) {
			AddDirForTextures(dir, true, false);
		}

		/// <summary>
		/// Add dir for textures.
		/// </summary>
		/// <param name="dir">Dir.</param>
		/// <param name="recurse">Recurse?</param>
		/// <param name="autoload">Autoload?</param>
		public static void AddDirForTextures(string dir, bool recurse, bool autoload) {
			AddDirForType(BrumeDirectoryType.TEXTURES, dir, recurse, autoload);
		}
		
		/// <summary>
		/// Add dir for sounds (recurse = true and autoload = false).
		/// </summary>
		/// <param name="dir">Dir.</param>
		public static void AddDirForSounds(string dir) {
			AddDirForSounds(dir, true, false);
		}

		/// <summary>
		/// Add dir for sounds.
		/// </summary>
		/// <param name="dir">Dir.</param>
		/// <param name="recurse">Recurse?</param>
		/// <param name="autoload">Autoload?</param>
		public static void AddDirForSounds(string dir, bool recurse, bool autoload) {
			AddDirForType(BrumeDirectoryType.SOUNDS, dir, recurse, autoload);
		}

		/// <summary>
		/// Add dir for musics (recurse = true and autoload = false).
		/// </summary>
		/// <param name="dir">Dir.</param>
		public static void AddDirForMusics(string dir) {
			AddDirForMusics(dir, true, false);
		}

		/// <summary>
		/// Add dir for musics.
		/// </summary>
		/// <param name="dir">Dir.</param>
		/// <param name="recurse">Recurse?</param>
		/// <param name="autoload">Autoload?</param>
		public static void AddDirForMusics(string dir, bool recurse, bool autoload) {
			AddDirForType(BrumeDirectoryType.MUSICS, dir, recurse, autoload);
		}

		/// <summary>
		/// Add dir for data (recurse = true and autoload = false).
		/// </summary>
		/// <param name="dir">Dir.</param>
		public static void AddDirForData(string dir) {
			AddDirForData(dir, true, false);
		}

		/// <summary>
		/// Add dir for data.
		/// </summary>
		/// <param name="dir">Dir.</param>
		/// <param name="recurse">Recurse?</param>
		/// <param name="autoload">Autoload?</param>
		public static void AddDirForData(string dir, bool recurse, bool autoload) {
			AddDirForType(BrumeDirectoryType.DATA, dir, recurse, autoload);
		}

		/// <summary>
		/// Add dir for all types (recurse = true and autoload = false).
		/// </summary>
		/// <param name="dir">Dir.</param>
		public static void AddDirForAll(string dir) {
			AddDirForAll(dir, true, false);
		}

		/// <summary>
		/// Add dir for all types.
		/// </summary>
		/// <param name="dir">Dir.</param>
		/// <param name="recurse">Recurse?</param>
		/// <param name="autoload">Autoload?</param>
		public static void AddDirForAll(string dir, bool recurse, bool autoload) {
			// Every value of the enum gets the same directory.
			foreach(BrumeDirectoryType type in Enum.GetValues(typeof(BrumeDirectoryType))) {
				AddDirForType(type, dir, recurse, autoload);
			}
		}
	
		#endregion ADD DIRECTORIES
		#region REMOVE DIRECTORIES
		
		/// <summary>
		/// Remove dir for type.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="dir">Directory name.</param>
		private static void RemoveDirForType(BrumeDirectoryType type, string dir) {
			if (_Directories.ContainsKey(type)) {
				// A null name is kept, so it matches no registered entry and nothing is removed.
				if (dir != null) {
					dir = dir.Replace("\\", "/");
					if(!dir.EndsWith("/")) dir += "/";
				}
				BrumeDirectoryInfo dirinfo = null;
				foreach(BrumeDirectoryInfo d in _Directories[type]) {
					// Names are unique per type because AddDirForType skips duplicates, so at most
					// one entry matches.
					if(d.Name == dir) dirinfo = d;
				}
				if(dirinfo!=null) _Directories[type].Remove(dirinfo);
			}
		}

		/// <summary>
		/// Remove dir for meshes.
		/// </summary>
		/// <param name="dir">Dir.</param>
		public static void RemoveDirForMeshes(string dir) {
			RemoveDirForType(BrumeDirectoryType.MESHES, dir);
		}
		
		/// <summary>
		/// Remove dir for textures.
		/// </summary>
		/// <param name="dir">Dir.</param>
		public static void RemoveDirForTextures(string dir) {
			RemoveDirForType(BrumeDirectoryType.TEXTURES, dir);
		}

		/// <summary>
		/// Remove dir for sounds.
		/// </summary>
		/// <param name="dir">Dir.</param>
		public static void RemoveDirForSounds(string dir) {
			RemoveDirForType(BrumeDirectoryType.SOUNDS, dir);
		}

		/// <summary>
		/// Remove dir for musics.
		/// </summary>
		/// <param name="dir">Dir.</param>
		public static void RemoveDirForMusics(string dir) {
			RemoveDirForType(BrumeDirectoryType.MUSICS, dir);
		}

		/// <summary>
		/// Remove dir for data.
		/// </summary>
		/// <param name="dir">Dir.</param>
		public static void RemoveDirForData(string dir) {
			RemoveDirForType(BrumeDirectoryType.DATA, dir);
		}

		/// <summary>
		/// Remove all dirs for all types.
		/// </summary>
		public static void RemoveAllDirs() {
			// After this, lookups for every type fail with "No lookup directories defined".
			_Directories.Clear();
		}
		
		#endregion REMOVE DIRECTORIES
		#region GET FULL PATH
		
		/// <summary>
		/// Depth-first search that checks the directory itself before its subfolders and returns
		/// the first match in the order the file system lists them.
		/// </summary>
		private static string GetFullPathForTypeInDirs(BrumeDirectoryInfo dirinfo, string filename, DirectoryInfo dir) {
			if (File.Exists(dir.FullName + "/" + filename)) {
				return dir.FullName + "/" + filename;
			}
			string[] dirs = Directory.GetDirectories(dir.FullName);
			foreach(string d in dirs) {
				string r = GetFullPathForTypeInDirs(dirinfo, filename, new DirectoryInfo(d));
				if (r != null) return r;
			}
			return null;
		}

		/// <summary>
		/// Directories are searched in the order they were added, and the first hit wins.
		/// </summary>
		private static string GetFullPathForType(BrumeDirectoryType type, string filename) {
			if (_Directories.ContainsKey(type)) {
				foreach(BrumeDirectoryInfo dirinfo in _Directories[type]) {
					// A non-recursive entry looks only at its own folder, while a recursive one
					// also searches every subfolder.
					if (!dirinfo.Recurse && File.Exists(dirinfo.Name + filename)) {
						return dirinfo.Name + filename;
					} else if (dirinfo.Recurse) {
						string path = GetFullPathForTypeInDirs(dirinfo, filename, new DirectoryInfo(dirinfo.Name));
						if (path != null) {
							return path;
						}
					}
				}
			}

			// Reaching here means nothing was found, and the message says whether any directories
			// were defined for this type.
			if(!_Directories.ContainsKey(type)) throw new BrumeException("BrumeFileManager.getFullPathForType : file " + filename + " not found ! No lookup directories defined.");
			StringBuilder builder = new StringBuilder();
			
			// Lists each directory as name|recurse|autoload to make the error easier to diagnose.
			foreach(BrumeDirectoryInfo dirinfo in _Directories[type]) {
				builder.Append(dirinfo.Name);
				builder.Append("|");
				builder.Append(dirinfo.Recurse);
				builder.Append("|");
				builder.Append(dirinfo.Autoload);
				builder.Append(",");
			}
			throw new BrumeException("BrumeFileManager.getFullPathForType : file " + filename + " not found ! Lookup directories = [" + builder.ToString() + "]");
		}


		/// <summary>
		/// Get full path for mesh.
		/// </summary>
		/// <param name="filename">File name.</param>
		/// <returns>Full path.</returns>
		public static string GetFullPathForMesh(string filename) {
			return GetFullPathForType(BrumeDirectoryType.MESHES, filename);
		}

		/// <summary>
		/// Get full path for texture.
		/// </summary>
		/// <param name="filename">File name.</param>
		/// <returns>Full path.</returns>
		public static string GetFullPathForTexture(string filename) {
			return GetFullPathForType(BrumeDirectoryType.TEXTURES, filename);
		}

		/// <summary>
		/// Get full path for sound.
		/// </summary>
		/// <param name="filename">File name.</param>
		/// <returns>Full path.</returns>
		public static string GetFullPathForSound(string filename) {
			return GetFullPathForType(BrumeDirectoryType.SOUNDS, filename);
		}

		/// <summary>
		/// Get full path for music.
		/// </summary>
		/// <param name="filename">File name.</param>
		/// <returns>Full path.</returns>
		public static string GetFullPathForMusic(string filename) {
			return GetFullPathForType(BrumeDirectoryType.MUSICS, filename);
		}

		/// <summary>
		/// Get full path for data.
		/// </summary>
		/// <param name="filename">File name.</param>
		/// <returns>Full path.</returns>
		public static string GetFullPathForData(string filename) {
			return GetFullPathForType(BrumeDirectoryType.DATA, filename);
		}
		
		/// <summary>
		/// Get the modification date of a file.
		/// </summary>
		/// <param name="filepath">File path.</param>
		/// <returns>DateTime.</returns>
		public static DateTime GetModificationDate(string filepath) {
			// Checked first so that a missing file gives an engine exception with the path in the
			// message.
			if (File.Exists(filepath)) {
				return File.GetLastWriteTime(filepath);
			}
			throw new BrumeException("BrumeFileManager.GetModificationDate : file " + filepath + " not found");
		}

		/// <summary>
		/// Get the creation date of a file.
		/// </summary>
		/// <param name="filepath">File path.</param>
		/// <returns>DateTime.</returns>
		public static DateTime GetCreationDate(string filepath) {
			if (File.Exists(filepath)) {
				return File.GetCreationTime(filepath);
			}
			throw new BrumeException("BrumeFileManager.GetCreationDate : file " + filepath + " not found");
		}
		#endregion GET FULL PATH
	}
}

/*
 * Plays background songs in a random loop without repeats. Start picks a per-platform cache
 * folder, PlaySongs polls each frame, and GetNewSong fetches the song list and the next track.
 * GetNewSong reads the list from the server, or from its cached copy when that fails, picks an
 * unplayed line, and loads the clip from the cache or the network while SaveSong caches downloads
 * alongside. The fields song, status and www carry the loaded clip from GetNewSong to PlaySongs.
 * Cached song files store every byte inverted, so they are inverted back before loading.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

[System.Serializable]
public class SongPlayer : MonoBehaviour {
	public GUIText songbanner;
	public GUIText artistbanner;
	private string song;
	private int duration;
	private string status;
	private UnityScript.Lang.Array playedSongs;
	private WWW www;
	private string tempsong;
	private string tempartist;
	private string songfilename;
	private string songspath;
	private string separator;
	private bool offline;
	public SongPlayer() {
		playedSongs = new UnityScript.Lang.Array();
	}
	public virtual void Start() {
		if (Application.platform == RuntimePlatform.OSXEditor) {
			// Drops the last seven characters of the data path, so Songs sits beside that folder
			// rather than inside it.
			songspath = Application.dataPath.Substring(0, Application.dataPath.Length-7)+"/Songs";
			Directory.CreateDirectory(songspath);
		}
		offline = false;
		separator = "/";
		if (Application.platform == RuntimePlatform.OSXPlayer) {
			if (GUIAbout.macappstore) {
				songspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"/Music/quabeTix/CrazyToad";
				Directory.CreateDirectory(songspath);
			}
			else {
				songspath = Application.dataPath+"/.Songs";
				Directory.CreateDirectory(songspath);
			}
		}
		if (Application.platform == RuntimePlatform.WindowsPlayer) {
			String dataPath = Application.dataPath;
			dataPath = dataPath.Replace("/", @"\");
			songspath = dataPath+@"\Songs";
			separator = @"\";
			Directory.CreateDirectory(songspath);
			// Marks the song cache hidden in the file system.
			File.SetAttributes(songspath, File.GetAttributes(songspath)|FileAttributes.Hidden);
		}
		// Other platforms fall back to a Songs folder under the data path; the dashboard player
		// keeps a null path and skips every file access below.
		if (songspath == null && (Application.platform != RuntimePlatform.OSXDashboardPlayer)) {
			songspath = Application.dataPath+"/Songs";
			Directory.CreateDirectory(songspath);
		}
		// Music starts only when the background volume is above zero.
		if (!(GUISettingss.volumeBG <= 0)) StartCoroutine_Auto(PlaySongs());
	}
	public virtual IEnumerator PlaySongs() {
		StartCoroutine_Auto(GetNewSong());
		while (true) {
			// Waits until GetNewSong has named a song and its clip can play; setting status to
			// "playing" stops the same clip from starting again before the next fetch.
			if (song != string.Empty
						&& audio.clip.isReadyToPlay
						&& status == "downloading") {
				yield return new WaitForSeconds(3);
				audio.Play();
				songbanner.text = tempsong;
				artistbanner.text = tempartist;
				Invoke("ClearBanners", 3);
				status = "playing";
				// Holds for the song's listed length in seconds before fetching the next one.
				yield return new WaitForSeconds(duration);
				StartCoroutine_Auto(GetNewSong());
			}
			yield return null;
		}
	}
	public virtual IEnumerator GetNewSong() {
		string songlist = string.Empty;
		string songBaseUrl = null;
		// Clearing song keeps PlaySongs from starting anything while the next track loads.
		song = string.Empty;
		songfilename = string.Empty;
		duration = 0;
		WWW www_durl = new WWW("http://www.songserver.example/audio/crazytoadurl.txt");
		yield return www_durl;
		if (String.IsNullOrEmpty(www_durl.error)) songBaseUrl = www_durl.text;
		WWW www_tlist = new WWW("http://www.songserver.example/audio/crazytoadsongs.txt");
		yield return www_tlist;
		if (String.IsNullOrEmpty(www_tlist.error)) {
			songlist = www_tlist.text;
			if (Application.platform != RuntimePlatform.OSXDashboardPlayer) {
				// Caches the list so a later run can read it offline.
				File.WriteAllBytes(songspath + separator + "songs.txt", www_tlist.bytes);
			}
		}
		else {
			if (Application.platform != RuntimePlatform.OSXDashboardPlayer) {
				www_tlist = new WWW("file://" + songspath + separator + "songs.txt");
				yield return www_tlist;
				if (String.IsNullOrEmpty(www_tlist.error)) {
					songlist = www_tlist.text;
					offline = true;
				}
			}
		}
		if (offline && (Application.platform != RuntimePlatform.OSXDashboardPlayer)) {
			// Offline only the lines with a cached file can be picked.
			songlist = String.Join("\n", Array.FindAll(songlist.Split(new char[]{'\n'}), IsCachedSong));
		}
		if (songlist != string.Empty) {
			// Every non-empty line is treated as "name,artist,seconds"; a line with fewer than
			// three comma-separated fields fails at fields[1] or fields[2].
			string[] lines = songlist.Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
			// Once every line has been played the history is cleared; otherwise the loop below
			// could never find an unplayed line and would not end.
			if (Array.TrueForAll(lines, played)) playedSongs.Clear();
			string tempsongline;
			string[] fields;
			do {
				// Picks lines at random until one is unplayed; offline, the lines were already
				// narrowed to the cached ones.
				tempsongline = lines[UnityEngine.Random.Range(0, lines.Length)];
				fields = tempsongline.Split(new char[]{','});
				// For example "Blue Sky,Some Band,180" gives the file BlueSky.ogg, the banners
				// "Blue Sky" and "Some Band", and a duration of 180.
				songfilename = fields[0].Replace(" ", string.Empty)+".ogg";
			} while (played(tempsongline));
			playedSongs.Add(tempsongline);
			tempsong = "Playing \n"+fields[0];
			tempartist = "By \n"+fields[1];
			duration = UnityScript.Lang.UnityBuiltins.parseInt(fields[2]);
			if ((Application.platform != RuntimePlatform.OSXDashboardPlayer) && IsSongFileName(songfilename)) {
				if (!File.Exists(songspath + separator + songfilename)) {
					// The clip streams from this request while SaveSong, running alongside, writes
					// the same bytes to the cache.
					www = new WWW(songBaseUrl + songfilename);
					StartCoroutine_Auto(SaveSong());
				}
				else {
					www = new WWW("file://" + songspath + separator + songfilename);
					yield return www;
					byte[] music_data = www.bytes;
					for (int i = 0; i < music_data.Length; i++) {
						// Inverting each byte again restores the data that SaveSong inverted
						// before writing.
						music_data[i] = (byte)~music_data[i];
					}
					File.WriteAllBytes(songspath + separator + "Temp.ogg", music_data);
					www = new WWW("file://" + songspath + separator + "Temp.ogg");
					// Temp.ogg is deleted once its WWW request has read it.
					yield return www;
					File.Delete(songspath + separator + "Temp.ogg");
				}
			}
			else {
				www = new WWW(songBaseUrl + songfilename);
				audio.clip = www.audioClip;
			}
			audio.clip = www.audioClip;
			audio.volume = GUISettingss.volumeBG;
			// Set once the clip is, as PlaySongs reads the clip as soon as a song is named.
			song = fields[0];
			status = "downloading";
		}
		else {
			songbanner.text = string.Empty;
			artistbanner.text = string.Empty;
			status = "failed";
		}
	}
	/// <summary>
	/// Polls the download every half second, then writes the inverted bytes only if the request
	/// finished without error and the file name passes IsSongFileName.
	/// </summary>
	public virtual IEnumerator SaveSong() {
		if (Application.platform != RuntimePlatform.OSXDashboardPlayer) {
			while (!www.isDone) {
				yield return new WaitForSeconds(0.5f);
			}
			byte[] songData = www.bytes;
			for (int i = 0; i < songData.Length; i++) {
				songData[i] = (byte)~songData[i];
			}
			if (String.IsNullOrEmpty(www.error)) {
				if (IsSongFileName(songfilename)) {
					File.WriteAllBytes(songspath + separator + songfilename, songData);
				}
			}
			else {
				print("Error");
			}
		}
	}
	/// <summary>
	/// Derives the file name exactly as GetNewSong does, so offline picks match the names SaveSong
	/// wrote.
	/// </summary>
	private bool IsCachedSong(string line) {
		string fileName = line.Split(new char[]{','})[0].Replace(" ", string.Empty)+".ogg";
		return IsSongFileName(fileName) && File.Exists(songspath + separator + fileName);
	}
	/// <summary>
	/// Linear scan comparing whole list lines, so a line counts as played only when it matches
	/// exactly.
	/// </summary>
	public virtual bool played(string songline) {
		bool played = false;
		for (int i = 0; i < playedSongs.length; i++) if (Equals(playedSongs[i], songline)) played = true;
		return played;
	}
	/// <summary>
	/// Rejects empty names and any with invalid characters or path separators, so cache reads and
	/// writes stay inside songspath.
	/// </summary>
	private static bool IsSongFileName(string fileName) {
		return !String.IsNullOrEmpty(fileName)
			&& fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
			&& fileName.IndexOfAny(new char[]{'/', '\\'}) < 0;
	}
	public virtual void ClearBanners() {
		songbanner.text = string.Empty;
		artistbanner.text = string.Empty;
	}
	public virtual void Main() {}
}

using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The licence state and the licence server's addresses. The intro scripts set the state after
/// checking the stored e-mail and key code.
/// </summary>
public class GUIAbout
{
	public static bool macappstore = false;
	public static bool unlocked = false;
	public static bool coincharged = false;
	public static int koins = 0;
	public static string expiration = string.Empty;

	public static string thesaddress = "http://www.froggames.example/licence/subscription.php";
	public static string thepaddress = "http://www.froggames.example/licence/payperplay.php";
	public static string themaddress = "http://www.froggames.example/licence/register.php";

	/// <summary>
	/// A one-way code of the e-mail and the kind of licence; the same input gives the same code.
	/// </summary>
	public static string generatePassword(string email, string kind)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(kind + ":" + email.Trim().ToLowerInvariant()));
		return Convert.ToHexString(hash, 0, 8);
	}

	/// <summary>
	/// This machine's first non-loopback network address as text, empty when there is none.
	/// </summary>
	public static string getMacAddress()
	{
		foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
			if (nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				return nic.GetPhysicalAddress().ToString();
		return string.Empty;
	}
}

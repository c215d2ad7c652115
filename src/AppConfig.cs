/// <summary>
/// Application settings: the key, salt and round count with which GameEditor exports levels (Data.Encrypt).
/// </summary>
public class AppConfig
{
	public string _sSecurity = "m3-level-export-key";
	public string _sSecurityVector = "m3-level-salt-16";
	public int _iSecurity = 1000;
}

// What the platform's sign-in sends (MgrData.HWSignIn / HWUserName).
public class HWMessage
{
	public string SignIn;
	public string UserName;
}

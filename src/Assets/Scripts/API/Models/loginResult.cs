/*
 *	Filepath: Assets/Scripts/API/Models/loginResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus one login, which stays null when never set.
/// </summary>
[Serializable]
public class loginResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public login login { get; set; }
}

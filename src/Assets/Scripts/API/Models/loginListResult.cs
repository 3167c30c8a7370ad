/*
 *	Filepath: Assets/Scripts/API/Models/loginListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Error pair plus a loginList, exposed under the singular name login; it stays null when never
/// set.
/// </summary>
[Serializable]
public class loginListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public loginList login { get; set; }
}

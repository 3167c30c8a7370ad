/*
 *	Filepath: Assets/Scripts/API/Models/authInfo.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Holds only the credential pair; login carries the same two names along with more data.
/// </summary>
[Serializable]
public class authInfo
{
    public string usuario { get; set; }
    public string password { get; set; }
}

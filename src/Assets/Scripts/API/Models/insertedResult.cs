/*
 *	Filepath: Assets/Scripts/API/Models/insertedResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Error pair plus a bare int id; id stays 0 when never set.
/// </summary>
[Serializable]
public class insertedResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public int id { get; set; }
}

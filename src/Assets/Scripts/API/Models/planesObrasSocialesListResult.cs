/*
 *	Filepath: Assets/Scripts/API/Models/planesObrasSocialesListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus a planesObrasSocialesList, which stays null rather than empty
/// when never set.
/// </summary>
[Serializable]
public class planesObrasSocialesListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public planesObrasSocialesList planesObrasSociales { get; set; }
}

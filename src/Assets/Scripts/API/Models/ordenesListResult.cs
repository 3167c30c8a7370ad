/*
 *	Filepath: Assets/Scripts/API/Models/ordenesListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;
using System.Collections.Generic;

/// <summary>
/// Typed List&lt;ordenResult&gt;, so an ordenesList can be assigned to ordenes, but reading it back
/// does not give the ordenesList type.
/// </summary>
[Serializable]
public class ordenesListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public List<ordenResult> ordenes { get; set; }
}

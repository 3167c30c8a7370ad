/*
 *	Filepath: Assets/Scripts/API/Models/ordenesExportListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;
using System.Collections.Generic;

/// <summary>
/// Error pair plus a plain List&lt;ordenExport&gt; rather than a named subclass; the list stays
/// null when never set.
/// </summary>
[Serializable]
public class ordenesExportListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public List<ordenExport> ordenes { get; set; }
}

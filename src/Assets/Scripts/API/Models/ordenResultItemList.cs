/*
 *	Filepath: Assets/Scripts/API/Models/ordenResultItemList.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;
using System.Collections.Generic;


/// <summary>
/// Adds no members; it only names List&lt;ordenResultItem&gt; as its own type.
/// </summary>
[Serializable]
public class ordenResultItemList: List<ordenResultItem> {}

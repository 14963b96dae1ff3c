/*
 * Holds the hashtable of stat keys and values that ArtifactComponent reads in Init.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ArtifactComponentData : IComponentData{
	public Hashtable artifactTable;
	public ArtifactComponentData(Hashtable hashtable){
		this.artifactTable = hashtable;
	}
}

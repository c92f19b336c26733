/*
 * Stores local position and rotation poses for three transform trees (bike, pridevel, cape) and
 * writes them back onto matching hierarchies. Each list is read in depth-first,
 * parent-before-children order. Any transform carrying EKBikePowerBar or EKIgnoreBoneTransform is
 * skipped along with its whole subtree. A list is applied only when its length equals the counted
 * bones of the given tree. After that, every EKCopyTransform on the pridevel root copies its
 * source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EKBonePositions : RenrivanObject<EKBonePositions>
{
	[Serializable]
	public class BoneData
	{
		public Vector3 bonePosition;

		public Quaternion boneRotation;

		public string boneName;
	}

	public List<BoneData> bikePartPositions = new List<BoneData>();

	public List<BoneData> pridevelPartPositions = new List<BoneData>();

	public List<BoneData> capePartPositions = new List<BoneData>();

	/// <summary>
	/// Searches only bikePartPositions, front to back, and returns the first entry with a matching
	/// name, or null when none matches.
	/// </summary>
	public BoneData GetBoneData(string name)
	{
		for (int i = 0; i < bikePartPositions.Count; i++)
		{
			if (bikePartPositions[i].boneName == name)
			{
				return bikePartPositions[i];
			}
		}
		return null;
	}

	public void SetPositions(Transform bike, Transform pridevel, Transform cape)
	{
		// The count check keeps indexing in range and stops poses landing on the wrong bones when
		// the hierarchy differs from the stored list.
		if (bike != null && GetNumBones(bike) == bikePartPositions.Count)
		{
			SetBonePosition(bike, bikePartPositions, 0);
		}
		if (pridevel != null && GetNumBones(pridevel) == pridevelPartPositions.Count)
		{
			SetBonePosition(pridevel, pridevelPartPositions, 0);
		}
		if (cape != null && GetNumBones(cape) == capePartPositions.Count)
		{
			SetBonePosition(cape, capePartPositions, 0);
		}
		// Runs after the poses are set so copies pick up the new values; nothing is copied when
		// pridevel is null.
		EKCopyTransform[] components = pridevel != null ? pridevel.GetComponents<EKCopyTransform>() : new EKCopyTransform[0];
		for (int i = 0; i < components.Length; i++)
		{
			components[i].Copy();
		}
	}

	/// <summary>
	/// Returns the index of the next unused entry. For a root with two leaf children, the root
	/// takes entry 0, the children take 1 and 2, and the call returns 3.
	/// </summary>
	private int SetBonePosition(Transform bone, List<BoneData> bonePositions, int startIdx)
	{
		// An ignored transform consumes no entry and its children are not visited, which matches
		// how GetNumBones counts.
		if (!IgnoreTransform(bone))
		{
			bone.localPosition = bonePositions[startIdx].bonePosition;
			bone.localRotation = bonePositions[startIdx].boneRotation;
			startIdx++;
			for (int i = 0; i < bone.childCount; i++)
			{
				startIdx = SetBonePosition(bone.GetChild(i), bonePositions, startIdx);
			}
		}
		return startIdx;
	}

	private int GetNumBones(Transform bone)
	{
		int count = 0;
		if (!IgnoreTransform(bone))
		{
			count++;
			for (int i = 0; i < bone.childCount; i++)
			{
				count += GetNumBones(bone.GetChild(i));
			}
		}
		return count;
	}

	/// <summary>
	/// Both the counting and the applying walk rely on this test, so they always agree on which
	/// transforms are bones.
	/// </summary>
	private bool IgnoreTransform(Transform objTransform)
	{
		if (objTransform.GetComponent<EKBikePowerBar>() != null)
		{
			return true;
		}
		if (objTransform.GetComponent<EKIgnoreBoneTransform>() != null)
		{
			return true;
		}
		return false;
	}
}

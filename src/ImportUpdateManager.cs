/*
 * Keeps a list of pending weapon update timers and persists it through PlayerDataManager as
 * '#'-joined strings. Each timer holds a skin name, a button name, a weapon index and a UTC due
 * time. The list is sorted latest-first after each add and after Read, so its end holds the
 * earliest times. UpdateWaitTimeOk scans from the end for a timer already due.
 * AlramManagerRegister scans from the end for one still in the future and returns its remaining
 * seconds. Add and delete rewrite storage from the in-memory list, which Read replaces from
 * storage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public class ImportUpdateManager : Singleton<ImportUpdateManager> {
    public class UpdateWeaponInfo : IComparable<UpdateWeaponInfo>
    {
        public int weaponIndex;
        public string skinName;
        public DateTime dateTime;
        public string btnName;
        /// <summary>
        /// Reverses date order: a later dateTime sorts first, so List.Sort puts the latest timer at
        /// index 0.
        /// </summary>
        public int CompareTo(UpdateWeaponInfo other)
        {
            if (dateTime > other.dateTime)
                return -1;
            if (dateTime == other.dateTime)
                return 0;
            return 1;
        }
    }
    private List<UpdateWeaponInfo> mList = new List<UpdateWeaponInfo>();
	public bool UpdateWaitTimeOk(out UpdateWeaponInfo updateWeaponInfo)
	{
		updateWeaponInfo = null;
		int i;
		// Scanning from the end meets the earliest time first, so on a sorted list this yields the
		// earliest entry whose time has passed, or false when none has.
		for (i = mList.Count - 1; i > -1; i--)
		{
			if (mList[i].dateTime <= DateTime.UtcNow)
			{
				break;
			}
		}
		if (i < 0)
		{
			return false;
		}
		else
		{
			updateWeaponInfo=mList[i];
			return true;
		}
	}
    public void DeletaWeaponInfo(string buttonName, int index)
    {
        int i;
        UpdateWeaponInfo updateWeapon = null;
        // Matches skinName against buttonName; the first match wins.
        for (i = 0; i < mList.Count; i++)
        {
            updateWeapon = mList[i];
            if (updateWeapon.skinName == buttonName && updateWeapon.weaponIndex == index)
                break;
        }
        // The index check is needed because updateWeapon still holds the last entry when nothing
        // matched; storage is rewritten either way.
        if (i < mList.Count)
        {
            mList.Remove(updateWeapon);
        }
        Save();
    }
    public void DeletaWeaponInfo(UpdateWeaponInfo updateWeaponInfo)
    {
        int i;
        UpdateWeaponInfo updateWeapon = null;
        for (i = 0; i < mList.Count; i++)
        {
            updateWeapon = mList[i];
            // Compares references, so only that same object is removed.
            if (updateWeapon == updateWeaponInfo)
                break;
        }
        if (i < mList.Count)
        {
            mList.Remove(updateWeapon);
        }
        Save();
    }
    public void AddWeaponInfo(string skinName, string btnName, int index, float waitTime)
    {
        UpdateWeaponInfo updateWeaponInfo = new UpdateWeaponInfo();
        updateWeaponInfo.dateTime = DateTime.UtcNow.AddSeconds(waitTime);
        updateWeaponInfo.skinName = skinName;
        updateWeaponInfo.btnName = btnName;
        updateWeaponInfo.weaponIndex = index;
        mList.Add(updateWeaponInfo);
        mList.Sort();
        Save();

    }
    public long AlramManagerRegister(out UpdateWeaponInfo updateWeaponInfo)
    {
        long waitTimeInSeconds = -1;
        updateWeaponInfo = null;
        int i;
        // From the end, the first future entry is the soonest upcoming one, because the entries
        // after it in the sorted list are already due.
        for (i = mList.Count - 1; i > -1; i--)
        {
            if (mList[i].dateTime > DateTime.UtcNow)
            {
                break;
            }
        }
        if (i > -1)
        {
            updateWeaponInfo = mList[i];
            // Truncated to whole seconds, so 89.7 seconds left gives 89; with nothing pending the
            // method returns -1 and a null entry.
            waitTimeInSeconds = (long)(mList[i].dateTime - DateTime.UtcNow).TotalSeconds;
        }
        return waitTimeInSeconds;
    }
    public bool isHaveWait(string btnName, int index,out UpdateWeaponInfo updateWeaponInfo)
    {
        updateWeaponInfo = null;
        int i;
        for (i = 0; i < mList.Count; i++)
        {
            // Compares the btnName parameter with skinName, as DeletaWeaponInfo does.
            if (mList[i].skinName == btnName && mList[i].weaponIndex == index)
                break;
        }
        if (i >= mList.Count)
            return false;
        updateWeaponInfo = mList[i];
        return true;
    }
    /// <summary>
    /// Expects exactly four fields in the order skinName#btnName#weaponIndex#dateTime, as Save
    /// writes them.
    /// </summary>
    public  bool ReadWeaponInfo(string str, out UpdateWeaponInfo updateWeaponInfo)
    {
        updateWeaponInfo = null;
        if (str != null)
        {
            string[] strs = str.Split('#');
            if (strs.Length == 4)
            {
                // On a parse failure the out value is left as a partly filled object while the
                // method returns false.
                updateWeaponInfo = new UpdateWeaponInfo();
                if (!int.TryParse(strs[2], out updateWeaponInfo.weaponIndex))
                    return false;
                updateWeaponInfo.skinName = strs[0];
                updateWeaponInfo.btnName = strs[1];
                // Parses with the current culture, matching ToString in Save; the result is not
                // marked UTC, but comparisons with DateTime.UtcNow use ticks only.
                if (!DateTime.TryParse(strs[3], out updateWeaponInfo.dateTime))
                    return false;
                // Caps the wait at 1200 seconds, so a saved time 3000 seconds ahead loads as 1200
                // seconds ahead.
                if (DateTime.UtcNow.AddSeconds(1200) < updateWeaponInfo.dateTime)
                    updateWeaponInfo.dateTime = DateTime.UtcNow.AddSeconds(1200);
                return true;
            }

        }
        return false;
    }
    public void Read()
    {
        mList.Clear();
        int count = PlayerDataManager.GetCurrentWeaponUpdateWaitCount();
        for (int i = 0; i < count; i++)
        {
            string str = PlayerDataManager.GetCurrentWeaponUpdateStr(i);
            UpdateWeaponInfo updateWeaponInfo=null;
            if (ReadWeaponInfo(str, out updateWeaponInfo))
                mList.Add(updateWeaponInfo);
        }
        // Restores the latest-first order that the end-first scans rely on.
        mList.Sort();
    }
    public void Save()
    {
        int count = mList.Count;
        // The count is stored first so that Read knows how many strings to load.
        PlayerDataManager.UpdateWeaponWaitCount(count);
        StringBuilder sb = new StringBuilder(256);
        for (int i = 0; i < count; i++)
        {
            UpdateWeaponInfo weaponInfo = mList[i];
            sb.Length = 0;
            sb.AppendFormat("{0}#{1}#{2}#{3}", weaponInfo.skinName, weaponInfo.btnName, weaponInfo.weaponIndex, weaponInfo.dateTime.ToString());
            PlayerDataManager.SaveCurrentWeaponUpdateStr(sb.ToString(), i);
        }
    }
}

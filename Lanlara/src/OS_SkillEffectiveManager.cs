/*
 * Collects the special skills currently in effect, as pairs of a skill kind and a value. Each add
 * looks up a commander's database entry for the skill kind and asks OS_CommanderDB for the value,
 * either from an explicit level or from the player's commander record. The list is reset to empty
 * in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
public class OS_SkillEffectiveManager : MonoBehaviour
{
    public List<OS_SkillEffective> skills;

    public static OS_SkillEffectiveManager instance;

    void Awake()
    {
        instance = this;
        skills = new List<OS_SkillEffective>();
    }

    /// <summary>
    /// Computes the value from the given special_level rather than from the player's saved data.
    /// </summary>
    public void add(string commander_id, int special_level)
    {
        OS_DB_Commander db = OS_CommanderDB.instance.getDB(commander_id);

        OS_CommanderDB.SPECIAL_SKILL specialSkill = db.special_skill;
        float skillVal = OS_CommanderDB.instance.getCommanderSpecialSkillVal(commander_id, special_level);
        skills.Add(new OS_SkillEffective(specialSkill, skillVal));
    }

    /// <summary>
    /// Lets OS_CommanderDB work out the value from the player's commander record.
    /// </summary>
    public void add(OS_PD_CommanderInfo pdCom)
    {
        OS_DB_Commander db = OS_CommanderDB.instance.getDB(pdCom.commander_id);
        OS_CommanderDB.SPECIAL_SKILL specialSkill = db.special_skill;
        float skillVal = OS_CommanderDB.instance.getCommanderSpecialSkillVal(pdCom);
        skills.Add(new OS_SkillEffective(specialSkill, skillVal));
    }

    /// <summary>
    /// Builds the text key from the enum name, so renaming an enum value also changes its text key.
    /// </summary>
    public static string getSkillName(OS_CommanderDB.SPECIAL_SKILL specialSkill)
    {
        return TextManager.GetText("COMMANDER_SKILL_NAME_" + specialSkill.ToString());
    }
}

[System.Serializable]
public class OS_SkillEffective
{
    public OS_CommanderDB.SPECIAL_SKILL specialSkill;
    public float skillVal;

    public OS_SkillEffective(OS_CommanderDB.SPECIAL_SKILL specialSkill, float skillVal)
    {
        this.skillVal = skillVal;
        this.specialSkill = specialSkill;
    }
}

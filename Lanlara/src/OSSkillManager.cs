/*
 * Turns a skill button and a chain level into an in-game effect, picks a random skill for the lead
 * commander, and rebuilds the skill definition list from server data. consumeSkill switches on the
 * button's skill type, then on chain level 1 to 3. It either spawns allies through
 * OS_SpawnManager, gives the commander immunity, or plays an effect and applies damage, stimpack
 * or slow to units that GameUtil finds within 10 units of the commander. syncData clears and
 * refills skillsDB, which both getSkillDB overloads search, and then always calls buildData.
 * Lookups therefore return server definitions only after a sync in which server_key was present.
 * pickSkill reads player data and leaves the commander info it read in comInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene-wide singleton that fires a skill's effect and holds the skill definitions loaded from
/// server data under server_key.
/// </summary>
public class OSSkillManager : DorroRix.MonoSingletonBase<OSSkillManager>, IMCSServerData
{
    /// <summary>
    /// Filled by syncData and searched by both getSkillDB overloads. A sync that finds server_key
    /// clears this list first, so entries placed here earlier are discarded. A sync that does not
    /// find the key leaves the list exactly as it was.
    /// </summary>
    public List<OSSkillDB> skillsDB;

	/// <summary>
	/// Written by pickSkill on every call, replacing the previous value with the info of whichever
	/// commander is lead at that moment.
	/// </summary>
	OS_PD_CommanderInfo comInfo;

    /// <summary>
    /// Key looked up in the Hashtable passed to syncData. Hashtable.ContainsKey throws
    /// ArgumentNullException for a null key, so this must be set before the first sync.
    /// </summary>
    public string server_key;

    /// <summary>
    /// ToString runs on each entry's skill_type until one matches, and the first match in list
    /// order is returned. For example "emp_C1" finds the emp_C1 entry, while "emp_c1" or " emp_C1"
    /// finds nothing.
    /// </summary>
    public OSSkillDB getSkillDB(string skillType)
    {
        // Matches by the enum name as text, so the string must equal the member name exactly, case
        // included. Returns null when no entry matches.
        return skillsDB.Find( db => db.skill_type.ToString().Equals(skillType) );
    }
    /// <summary>
    /// Compares enum values directly, so no name conversion is involved. Find walks skillsDB in
    /// order and returns the first entry of that type, so if two rows of one type were ever synced,
    /// the second is never returned. With no match it returns null, as the string overload does.
    /// </summary>
    public OSSkillDB getSkillDB(OSSkillDB.SKILL_TYPE skillType)
	{
		return skillsDB.Find( db => db.skill_type == skillType );
	}

    /// <summary>
    /// Fires the effect of the button's skill. Only chainLevel 1, 2 and 3 do anything; any other
    /// value, or a skill type with no case here, returns without effect.
    /// </summary>
    public void consumeSkill(DorroRix.UISkillBtn skillBtn, int chainLevel)
    {
        // The switch chooses on skillBtn.skillType, and each case then tests chainLevel. Every
        // case except the dog and jaguar ones reads OS_GameController.instance.commander or
        // OS_GameCameraController.instance at the moment of the call, so those objects must exist
        // when such a skill fires.
        switch (skillBtn.skillType)
        {
            // Machine-gun C1 maps chain levels 1, 2 and 3 to allies_turret_01, _02 and _03. The C2
            // and C3 machine-gun cases use allies_mg_turret names with a _c1 to _c3 suffix
            // instead. With the commander at (4, 0, 0), the spawn point is (4, 1.5, 0).
            case OSSkillDB.SKILL_TYPE.machinegun_turret_C1:
                // Turrets spawn 1.5 units above the commander, and the count passed equals the
                // chain level (1, 2 or 3).
                if (chainLevel == 1)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_turret_01, 1, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                else if (chainLevel == 2)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_turret_02, 2, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                else if (chainLevel == 3)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_turret_03, 3, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));

                break;
            // Power turret C1 follows the machine-gun pattern: same point above the commander,
            // same second and third arguments, and unit types allies_power_turret_01_c1 to _c3
            // chosen by chain level.
            case OSSkillDB.SKILL_TYPE.power_turret_C1:
                if (chainLevel == 1)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_power_turret_01_c1, 1, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                else if (chainLevel == 2)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_power_turret_01_c2, 2, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                else if (chainLevel == 3)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_power_turret_01_c3, 3, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                break;
            // Machine-gun C2 keeps the same spawn point and arguments. Only the unit types change,
            // to allies_mg_turret_02_c1, _c2 and _c3.
            case OSSkillDB.SKILL_TYPE.machinegun_turret_C2:
                if (chainLevel == 1)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_mg_turret_02_c1, 1, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                else if (chainLevel == 2)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_mg_turret_02_c2, 2, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                else if (chainLevel == 3)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_mg_turret_02_c3, 3, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                break;
            // Power turret C2 uses allies_power_turret_02_cN for chain level N, with every other
            // argument as in the C1 cases.
            case OSSkillDB.SKILL_TYPE.power_turret_C2:
                if (chainLevel == 1)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_power_turret_02_c1, 1, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                else if (chainLevel == 2)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_power_turret_02_c2, 2, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                else if (chainLevel == 3)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_power_turret_02_c3, 3, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                break;
            // Machine-gun C3 uses allies_mg_turret_03_cN for chain level N, spawned at the same
            // point above the commander.
            case OSSkillDB.SKILL_TYPE.machinegun_turret_C3:
                if (chainLevel == 1)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_mg_turret_03_c1, 1, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                else if (chainLevel == 2)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_mg_turret_03_c2, 2, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                else if (chainLevel == 3)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_mg_turret_03_c3, 3, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                break;
            // Power turret C3 uses allies_power_turret_03_cN for chain level N. In every turret
            // case but machine-gun C1, the two-digit tier in the unit name matches the skill's C
            // suffix and the _c suffix matches the chain level.
            case OSSkillDB.SKILL_TYPE.power_turret_C3:
                if (chainLevel == 1)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_power_turret_03_c1, 1, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                else if (chainLevel == 2)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_power_turret_03_c2, 2, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                else if (chainLevel == 3)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_power_turret_03_c3, 3, true, OS_GameController.instance.commander.transform.position + new Vector3(0, 1.5f, 0));
                break;
            // The position comes from camera values read at call time, so it follows the current
            // view rather than the commander. With centerLeft = (-10, 0, 0) and tRight.y = 8, the
            // x becomes -13 and the spawn point is (-13, 4, 0). Whatever z centerLeft has is kept.
            case OSSkillDB.SKILL_TYPE.Bomb_attack_C3:
                // Bombers enter 3 units left of the camera's centre-left point, raised by half the
                // height between centerLeft and tRight. For example, centerLeft.y = 0 and tRight.y
                // = 8 gives a spawn y of 4.
                if (chainLevel == 1)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_skill_bomber_c1, 1, true, OS_GameCameraController.instance.centerLeft + new Vector3(-3, (OS_GameCameraController.instance.tRight.y - OS_GameCameraController.instance.centerLeft.y) / 2, 0));
                else if (chainLevel == 2)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_skill_bomber_c2, 2, true, OS_GameCameraController.instance.centerLeft + new Vector3(-3, (OS_GameCameraController.instance.tRight.y - OS_GameCameraController.instance.centerLeft.y) / 2, 0));
                else if (chainLevel == 3)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_skill_bomber_c3, 3, true, OS_GameCameraController.instance.centerLeft + new Vector3(-3, (OS_GameCameraController.instance.tRight.y - OS_GameCameraController.instance.centerLeft.y) / 2, 0));
                break;
            // Unlike the other spawn cases, the unit type is the same at every chain level and
            // only the third argument changes. With center = (0, 5, 0), the bomber appears at (0,
            // 7, 0).
            case OSSkillDB.SKILL_TYPE.nuclear_3:
                // The third argument is chainLevel - 1 (0, 1 or 2). The nuclear bomber appears 2
                // units above the camera centre.
                if (chainLevel == 1)
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_skill_nuclear_bomber, true, 0, OS_GameCameraController.instance.center + new Vector3(0, 2, 0));
                else if (chainLevel == 2)
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_skill_nuclear_bomber, true, 1, OS_GameCameraController.instance.center + new Vector3(0, 2, 0));
                else if (chainLevel == 3)
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_skill_nuclear_bomber, true, 2, OS_GameCameraController.instance.center + new Vector3(0, 2, 0));
                break;
            // Uses doAllyExtraSpawn with the chain level as the second argument, like the turrets,
            // but the point depends on the camera's bottom edge. For example, centerBottom = (2,
            // -6, 0) gives (2, -11, 0).
            case OSSkillDB.SKILL_TYPE.bomber_C3:
                // Support bombers start 5 units below the camera's bottom centre.
                if (chainLevel == 1)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_skill_bomber_support_c1, 1, true, OS_GameCameraController.instance.centerBottom + new Vector3(0, -5, 0));
                else if (chainLevel == 2)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_skill_bomber_support_c2, 2, true, OS_GameCameraController.instance.centerBottom + new Vector3(0, -5, 0));
                else if (chainLevel == 3)
                    OS_SpawnManager.instance.doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE.allies_skill_bomber_support_c3, 3, true, OS_GameCameraController.instance.centerBottom + new Vector3(0, -5, 0));
                break;
            // dog_C1, dog_C2 and dog_C3 share one layout and differ only in unit type: allies_dog,
            // allies_dog_02 and allies_dog_03. The number of calls and the third argument per
            // level are identical across them.
            case OSSkillDB.SKILL_TYPE.dog_C1:
                if (chainLevel == 1)
                {
                    // Dogs come in counts of 2, 3 and 4 for chain levels 1, 2 and 3. Each call
                    // passes chainLevel - 1 and Vector3.zero as the position.
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog, true, 0, Vector3.zero);                    
                    // Each line is its own spawn request, so the number of repeated lines in a
                    // branch sets how many units appear. Adding or removing a line changes the
                    // count for that chain level only.
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog, true, 0, Vector3.zero);
                }
                else if (chainLevel == 2)
                {
                    // Level 2 makes three requests, each passing 1 as the third argument.
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog, true, 1, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog, true, 1, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog, true, 1, Vector3.zero);
                }
                else if (chainLevel == 3)
                {
                    // Level 3 makes four requests with third argument 2, the largest group of any
                    // case here.
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog, true, 2, Vector3.zero);
                }
                break;
            // Same layout as dog_C1 with allies_dog_02: 2, 3 or 4 requests for chain level 1, 2 or
            // 3.
            case OSSkillDB.SKILL_TYPE.dog_C2:
                if (chainLevel == 1)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_02, true, 0, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_02, true, 0, Vector3.zero);
                }
                else if (chainLevel == 2)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_02, true, 1, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_02, true, 1, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_02, true, 1, Vector3.zero);
                }
                else if (chainLevel == 3)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_02, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_02, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_02, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_02, true, 2, Vector3.zero);
                }
                break;
            // Same layout again with allies_dog_03, still at Vector3.zero.
            case OSSkillDB.SKILL_TYPE.dog_C3:
                if (chainLevel == 1)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_03, true, 0, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_03, true, 0, Vector3.zero);
                }
                else if (chainLevel == 2)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_03, true, 1, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_03, true, 1, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_03, true, 1, Vector3.zero);
                }
                else if (chainLevel == 3)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_03, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_03, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_03, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_dog_03, true, 2, Vector3.zero);
                }
                break;
            // jaguar_C1, _C2 and _C3 share one layout and differ only in unit type:
            // allies_robodog, allies_robodog_02 and allies_robodog_03. Each level makes one fewer
            // request than the matching dog level.
            case OSSkillDB.SKILL_TYPE.jaguar_C1:
                if (chainLevel == 1)
                {
                    // Robodogs come in counts equal to the chain level, each passing chainLevel -
                    // 1.
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog, true, 0, Vector3.zero);
                }
                else if (chainLevel == 2)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog, true, 1, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog, true, 1, Vector3.zero);
                }
                else if (chainLevel == 3)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog, true, 2, Vector3.zero);
                }
                break;
            // Same counts as jaguar_C1 (1, 2, 3) with allies_robodog_02.
            case OSSkillDB.SKILL_TYPE.jaguar_C2:
                if (chainLevel == 1)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog_02, true, 0, Vector3.zero);
                }
                else if (chainLevel == 2)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog_02, true, 1, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog_02, true, 1, Vector3.zero);
                }
                else if (chainLevel == 3)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog_02, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog_02, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog_02, true, 2, Vector3.zero);
                }
                break;
            // Same counts as jaguar_C1 with allies_robodog_03.
            case OSSkillDB.SKILL_TYPE.jaguar_C3:
                if (chainLevel == 1)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog_03, true, 0, Vector3.zero);
                }
                else if (chainLevel == 2)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog_03, true, 1, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog_03, true, 1, Vector3.zero);
                }
                else if (chainLevel == 3)
                {
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog_03, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog_03, true, 2, Vector3.zero);
                    OS_SpawnManager.instance.doSkillAllySpawn(OS_LifeMover.UNIT_TYPE.allies_robodog_03, true, 2, Vector3.zero);
                }
                break;
            // The immune cases touch only the commander. They play no effect and run no GameUtil
            // search. Across C1's levels the value steps up by 4 and then by 4 again.
            case OSSkillDB.SKILL_TYPE.commander_immune_C1:
                if (chainLevel == 1)
                {
                    // The value passed to setSkillImmune rises with chain level: 3/7/11 here,
                    // 4/10/14 for C2 and 5/12/18 for C3.
                    OS_GameController.instance.commander.setSkillImmune(3f);                    
                }
                else if (chainLevel == 2)
                {
                    OS_GameController.instance.commander.setSkillImmune(7f);
                }
                else if (chainLevel == 3)
                {
                    OS_GameController.instance.commander.setSkillImmune(11f);
                }
                break;
            // C2's values step up by 6 and then by 4.
            case OSSkillDB.SKILL_TYPE.commander_immune_C2:
                if (chainLevel == 1)
                {
                    OS_GameController.instance.commander.setSkillImmune(4f);
                }
                else if (chainLevel == 2)
                {
                    OS_GameController.instance.commander.setSkillImmune(10f);
                }
                else if (chainLevel == 3)
                {
                    OS_GameController.instance.commander.setSkillImmune(14f);
                }
                break;
            // C3's values step up by 7 and then by 6, and they are the largest of the three tiers
            // at every chain level.
            case OSSkillDB.SKILL_TYPE.commander_immune_C3:
                if (chainLevel == 1)
                {
                    OS_GameController.instance.commander.setSkillImmune(5f);
                }
                else if (chainLevel == 2)
                {
                    OS_GameController.instance.commander.setSkillImmune(12f);
                }
                else if (chainLevel == 3)
                {
                    OS_GameController.instance.commander.setSkillImmune(18f);
                }
                break;
            // The effect is requested before targets are gathered, and both use the commander's
            // position at that moment. Per level the percentages are 10/22/33 here, 12/26/36 for
            // emp_C2 and 15/32/48 for emp_C3.
            case OSSkillDB.SKILL_TYPE.emp_C1:
                if (chainLevel == 1)
                {
                    // EMP hits only opponent mechanics within 10 units of the commander. Damage is
                    // a percentage of each target's max value, so it scales with target toughness
                    // rather than a flat amount.
                    OS_EffectManager.instance.genFx("skill fx emp lv 1", OS_GameController.instance.commander.transform.position);
                    // The search is given the commander itself and a radius of 10. An empty result
                    // just means no damage is dealt; the effect has already been played by then.
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentMechanic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(10f);
                    }
                }
                else if (chainLevel == 2)
                {
                    // Level 2 plays only the level 2 effect, then runs the same search with the
                    // same radius.
                    OS_EffectManager.instance.genFx("skill fx emp lv 2", OS_GameController.instance.commander.transform.position);

                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentMechanic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(22f);
                    }
                }
                else if (chainLevel == 3)
                {
                    // Level 3 plays both the level 3 and level 2 effects at the commander's
                    // position.
                    OS_EffectManager.instance.genFx("skill fx emp lv 3", OS_GameController.instance.commander.transform.position);
                    OS_EffectManager.instance.genFx("skill fx emp lv 2", OS_GameController.instance.commander.transform.position);

                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentMechanic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(33f);
                    }
                }
                break;
            // emp_C2 runs the same steps as emp_C1 (effect, search within 10 units, damage loop).
            // Only the percentages differ, and they are higher at every level.
            case OSSkillDB.SKILL_TYPE.emp_C2:
                if (chainLevel == 1)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 1", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentMechanic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(12f);
                    }
                }
                else if (chainLevel == 2)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 2", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentMechanic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(26f);
                    }
                }
                else if (chainLevel == 3)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 3", OS_GameController.instance.commander.transform.position);
                    OS_EffectManager.instance.genFx("skill fx emp lv 2", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentMechanic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(36f);
                    }
                }

                break;
            // emp_C3 repeats the same steps with the highest EMP percentages, level 3 again
            // playing both the lv 3 and lv 2 effects.
            case OSSkillDB.SKILL_TYPE.emp_C3:
                if (chainLevel == 1)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 1", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentMechanic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(15f);
                    }
                }
                else if (chainLevel == 2)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 2", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentMechanic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(32f);
                    }
                }
                else if (chainLevel == 3)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 3", OS_GameController.instance.commander.transform.position);
                    OS_EffectManager.instance.genFx("skill fx emp lv 2", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentMechanic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(48f);
                    }
                }
                break;
            // gas_C1, _C2 and _C3 apply the same percentages as emp_C1, _C2 and _C3 at each chain
            // level: 10/22/33, 12/26/36 and 15/32/48.
            case OSSkillDB.SKILL_TYPE.gas_C1:
                if (chainLevel == 1)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 1", OS_GameController.instance.commander.transform.position);
                    // Gas uses the same effects and radius as EMP but targets opponent bionics;
                    // the list keeps the name opponentMechanics.
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentBionic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(10f);
                    }
                }
                else if (chainLevel == 2)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 2", OS_GameController.instance.commander.transform.position);

                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentBionic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(22f);
                    }
                }
                else if (chainLevel == 3)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 3", OS_GameController.instance.commander.transform.position);
                    OS_EffectManager.instance.genFx("skill fx emp lv 2", OS_GameController.instance.commander.transform.position);

                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentBionic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(33f);
                    }
                }
                break;
            // gas_C2 matches emp_C2 step for step except for the search, which goes through
            // getOpponentBionic.
            case OSSkillDB.SKILL_TYPE.gas_C2:
                if (chainLevel == 1)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 1", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentBionic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(12f);
                    }
                }
                else if (chainLevel == 2)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 2", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentBionic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(26f);
                    }
                }
                else if (chainLevel == 3)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 3", OS_GameController.instance.commander.transform.position);
                    OS_EffectManager.instance.genFx("skill fx emp lv 2", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentBionic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(36f);
                    }
                }

                break;
            // gas_C3 uses 15, 32 and 48 percent for chain levels 1 to 3, with the same 10-unit
            // search around the commander.
            case OSSkillDB.SKILL_TYPE.gas_C3:
                if (chainLevel == 1)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 1", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentBionic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(15f);
                    }
                }
                else if (chainLevel == 2)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 2", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentBionic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(32f);
                    }
                }
                else if (chainLevel == 3)
                {
                    OS_EffectManager.instance.genFx("skill fx emp lv 3", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponentMechanics = GameUtil.getOpponentBionic(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponentMechanics)
                    {
                        target.doDamageMaxPercent(48f);
                    }
                }
                break;
            // Stimpack affects allies that GameUtil.getAllies finds within 10 units of the
            // commander. setStimPack gets two numbers per level; for C1 they are (3, 0.7), (5,
            // 0.5) and (7, 0.3). The first number rises and the second falls as the chain level
            // goes up.
            case OSSkillDB.SKILL_TYPE.stimpack_C1:
                if (chainLevel == 1)
                {
                    OS_EffectManager.instance.genFx("skill steampack lv 1", OS_GameController.instance.commander.transform.position);
                    // Every unit returned here is cast to OS_Follower. A unit of any other type
                    // makes the cast throw InvalidCastException and stops the remaining allies
                    // from being processed.
                    List<OS_LifeMover> allies = GameUtil.getAllies(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in allies)
                    {
                        // print gets each target's GameObject name before the cast. If the cast
                        // throws, the last name printed is the unit that failed.
                        print(target.gameObject.name);
                        ((OS_Follower)target).setStimPack(3f, 0.7f);
                    }
                }
                else if (chainLevel == 2)
                {
                    OS_EffectManager.instance.genFx("skill steampack lv 2", OS_GameController.instance.commander.transform.position);

                    List<OS_LifeMover> allies = GameUtil.getAllies(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in allies)
                    {
                        print(target.gameObject.name);
                        ((OS_Follower)target).setStimPack(5f, 0.5f);
                    }
                }
                else if (chainLevel == 3)
                {
                    OS_EffectManager.instance.genFx("skill steampack lv 3", OS_GameController.instance.commander.transform.position);

                    List<OS_LifeMover> allies = GameUtil.getAllies(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in allies)
                    {
                        print(target.gameObject.name);
                        ((OS_Follower)target).setStimPack(7f, 0.3f);
                    }
                }
                break;
            // C2 uses (5, 0.7), (7, 0.5) and (9, 0.3): the same second values as C1, with first
            // values 2 higher at each level.
            case OSSkillDB.SKILL_TYPE.stimpack_C2:
                if (chainLevel == 1)
                {
                    OS_EffectManager.instance.genFx("skill steampack lv 1", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> allies = GameUtil.getAllies(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in allies)
                    {
                        print(target.gameObject.name);
                        ((OS_Follower)target).setStimPack(5f, 0.7f);
                    }
                }
                else if (chainLevel == 2)
                {
                    OS_EffectManager.instance.genFx("skill steampack lv 2", OS_GameController.instance.commander.transform.position);

                    List<OS_LifeMover> allies = GameUtil.getAllies(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in allies)
                    {
                        print(target.gameObject.name);
                        ((OS_Follower)target).setStimPack(7f, 0.5f);
                    }
                }
                else if (chainLevel == 3)
                {
                    OS_EffectManager.instance.genFx("skill steampack lv 3", OS_GameController.instance.commander.transform.position);

                    List<OS_LifeMover> allies = GameUtil.getAllies(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in allies)
                    {
                        print(target.gameObject.name);
                        ((OS_Follower)target).setStimPack(9f, 0.3f);
                    }
                }
                break;
            // C3 uses (6, 0.6), (9, 0.45) and (11, 0.2). It is the only stimpack tier whose second
            // values differ from C1's.
            case OSSkillDB.SKILL_TYPE.stimpack_C3:
                if (chainLevel == 1)
                {
                    OS_EffectManager.instance.genFx("skill steampack lv 1", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> allies = GameUtil.getAllies(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in allies)
                    {
                        print(target.gameObject.name);
                        ((OS_Follower)target).setStimPack(6f, 0.6f);
                    }
                }
                else if (chainLevel == 2)
                {
                    OS_EffectManager.instance.genFx("skill steampack lv 2", OS_GameController.instance.commander.transform.position);

                    List<OS_LifeMover> allies = GameUtil.getAllies(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in allies)
                    {
                        print(target.gameObject.name);
                        ((OS_Follower)target).setStimPack(9f, 0.45f);
                    }
                }
                else if (chainLevel == 3)
                {
                    OS_EffectManager.instance.genFx("skill steampack lv 3", OS_GameController.instance.commander.transform.position);

                    List<OS_LifeMover> allies = GameUtil.getAllies(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in allies)
                    {
                        print(target.gameObject.name);
                        ((OS_Follower)target).setStimPack(11f, 0.2f);
                    }
                }
                break;

            // Slow affects units that GameUtil.getOpponent returns within 10 units of the
            // commander. setSlow receives (4, 3), (5, 4) and (6, 5) for chain levels 1 to 3, so
            // both numbers grow by one per level.
            case OSSkillDB.SKILL_TYPE.slow_C1:
                if (chainLevel == 1)
                {
                    // Slow reuses the stimpack effect names. It casts each opponent to
                    // OS_Follower, so the same cast rule applies to opponents.
                    OS_EffectManager.instance.genFx("skill steampack lv 1", OS_GameController.instance.commander.transform.position);
                    List<OS_LifeMover> opponents = GameUtil.getOpponent(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponents)
                    {
                        print(target.gameObject.name);
                        ((OS_Follower)target).setSlow(4f, 3f);
                    }
                }
                else if (chainLevel == 2)
                {
                    OS_EffectManager.instance.genFx("skill steampack lv 2", OS_GameController.instance.commander.transform.position);

                    List<OS_LifeMover> opponents = GameUtil.getOpponent(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponents)
                    {
                        print(target.gameObject.name);
                        ((OS_Follower)target).setSlow(5f, 4f);
                    }
                }
                else if (chainLevel == 3)
                {
                    OS_EffectManager.instance.genFx("skill steampack lv 3", OS_GameController.instance.commander.transform.position);

                    List<OS_LifeMover> opponents = GameUtil.getOpponent(OS_GameController.instance.commander, 10f);

                    foreach (OS_LifeMover target in opponents)
                    {
                        print(target.gameObject.name);
                        ((OS_Follower)target).setSlow(6f, 5f);
                    }
                }
                break;
            // Any SKILL_TYPE member without a case above, including one newly added to the enum,
            // lands here and has no effect until a case is written for it.
            default:
                break;
        }
    }
    
	/// 스킬 뽑기
	public OSSkillDB.SKILL_TYPE pickSkill()
	{
		// Reads the lead commander and caches its info in comInfo as a side effect.
		string id = OS_PlayerData.instance.primaryCommanderInventoryId;
		// The skill pool is the lead commander's own list, so changing the lead commander changes
		// which skills can come back. Names are picked by position, so a name listed twice is
		// twice as likely. With skill_types ["emp_C1", "emp_C1", "dog_C1"], Random.Range(0, 3)
		// yields 0, 1 or 2, and emp_C1 is returned two times in three.
		comInfo = OS_PlayerData.instance.getCommander(id);

		// Unity's int Random.Range excludes the upper bound, so the index is always a valid
		// position in a non-empty list. With an empty list it returns 0 and the indexer below
		// throws.
		int pickIndex = Random.Range(0, comInfo.skill_types.Count);

		// Each stored name must match a SKILL_TYPE member exactly, or Enum.Parse throws.
		return (OSSkillDB.SKILL_TYPE)System.Enum.Parse(typeof(OSSkillDB.SKILL_TYPE), comInfo.skill_types[pickIndex] );
	}

	/// <summary>
	/// Rebuilds skillsDB from one payload. serverLevel[server_key] is expected to be either an
	/// ArrayList of Hashtables, or a Hashtable whose "$content" entry is that ArrayList. Each row
	/// supplies skill_type, skill_name, skill_sprite_nm, skill_description, client_version, grade
	/// and an ArrayList under "values".
	/// </summary>
	public void syncData(Hashtable serverLevel)
    {
        // When the key is absent, skillsDB is left unchanged, but buildData still runs.
        if (serverLevel.ContainsKey(server_key))
        {
            // If the key exists but holds null, GetType throws NullReferenceException before
            // skillsDB is cleared, so the list keeps its old contents.
            System.Object serverData = serverLevel[server_key];

            // Data may arrive as a bare ArrayList or wrapped in a Hashtable under "$content".
            if (serverData.GetType() != typeof(ArrayList))
            {
                // Any type other than ArrayList is treated as the wrapper form. A value that is
                // not a Hashtable makes the as cast yield null, and indexing it throws. A wrapper
                // without "$content", or with a non-ArrayList there, leaves serverData null.
                serverData = (serverLevel[server_key] as Hashtable)["$content"] as ArrayList;
            }

            // Cleared before refilling so repeated syncs replace the list rather than append
            // duplicates.
            this.skillsDB.Clear();

            // When serverData ended up null, data is null too. The foreach below then throws
            // NullReferenceException after Clear has already emptied skillsDB.
            var data = serverData as ArrayList;

            // foreach casts each element to Hashtable, so a non-Hashtable element throws
            // InvalidCastException. Rows parsed before it stay in skillsDB.
            foreach (Hashtable h in data)
            {
                // Each row gets a fresh object, and its numbers are appended to that object's
                // values list below.
                OSSkillDB skillDB = new OSSkillDB();

                // An unknown skill_type name makes Enum.Parse throw and aborts the rest of the
                // sync, leaving skillsDB partly filled.
                skillDB.skill_type = (OSSkillDB.SKILL_TYPE)System.Enum.Parse(typeof(OSSkillDB.SKILL_TYPE), h.getString("skill_type"));
                skillDB.skill_name = h.getString("skill_name");
                skillDB.skill_sprite_nm = h.getString("skill_sprite_nm");
                skillDB.skill_description = h.getString("skill_description");
                skillDB.client_version = h.getString("client_version");
                // grade is the only field read as an int. All other scalar fields are read as
                // strings.
                skillDB.grade = h.getInt("grade");

                // A row with no "values" entry, or a non-ArrayList there, leaves values null, and
                // the inner foreach throws.
                var values = h["values"] as ArrayList;

                // Values keep their server order: a list holding 1 and 2.5 becomes 1f followed by
                // 2.5f in skillDB.values.
                foreach (var o in values)
                {
                    // Each value is converted through ToString and float.Parse, which uses the
                    // current culture's decimal separator.
                    skillDB.values.Add(float.Parse(o.ToString()));
                }

                // A row is added only after every field and value has parsed, so a row that throws
                // partway is never added.
                skillsDB.Add(skillDB);
            }
        }

        // Runs after every sync, whether or not data was found.
        this.buildData();
    }

    /// <summary>
    /// Called at the end of every syncData, whether skillsDB was rebuilt or left as it was. The
    /// body is empty, so the call has no effect at present.
    /// </summary>
    public void buildData()
    {
    }

}

/*
 * Checks team setup through typed clicks and the list of screen lines: After reads the label that
 * follows a heading, so a commander's name or a unit's "In team" mark is checked by its heading.
 * Choices are made, the game is restarted, and the player data and team manager loaded at the next
 * start are compared with what was picked. The versus test builds the stock and team tables
 * itself, fills them from player data and the team manager, and presses their buttons by path.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs of the team setup: the mission team's commander and units chosen in the window that
    /// home opens, the team pick before a stage, and the versus team, each kept by the server and
    /// given back at the next start.
    /// </summary>
    public class TeamSetupTests : Play
    {
        /// <summary>
        /// Path prefix of the change members window, used here to press its negative button.
        /// </summary>
        const string Window = "UI Root/Anchor/panel mission teams change members(Clone)/pnlMessageBox/";

        static OS_MissionTeamInfo ActiveTeam()
        {
            // The mission team currently active in player data; its units list is what these
            // choices change.
            return OS_PlayerData.instance.mission_team.getActiveTeam();
        }

        /// <summary>The text of the label that follows the given one on the screen.</summary>
        static string After(string label)
        {
            var lines = Screen();
            return lines[lines.IndexOf("  label: " + label) + 1].Replace("  label: ", "");
        }

        [Fact]
        public void TheCommanderAndUnitsChosenAtHomeComeBackAtTheNextStart()
        {
            GuestAtHome();
            Type("click btnTeamSetup");
            Assert.Equal("Murdoch", After("Team commander"));
            Assert.Equal("In team", After("Bulldog"));

            // Tapping Bulldog, which is already in the team, takes it out, and commander_2 becomes
            // the team commander.
            Type("click unit_bulldog", "click commander_2");
            Assert.Equal("Rhodes", After("Team commander"));
            Assert.NotEqual("In team", After("Bulldog"));

            Restart();
            Type("wait 5");
            // The primary commander is kept by inventory id: 2 for Rhodes, the commander chosen at
            // home.
            Assert.Equal("2", OS_PlayerData.instance.primaryCommanderInventoryId);
            Type("click btnTeamSetup");
            Assert.Equal("Rhodes", After("Team commander"));
            // Only marine is left, because the bulldog removed at home stays out.
            Assert.Equal(new[] { "marine" }, ActiveTeam().units);
            Assert.Equal("In team", After("Marine"));
            Assert.NotEqual("In team", After("Bulldog"));
        }

        [Fact]
        public void AUnitThePlayerHasNoneOfIsNotAddedAndAToastSaysSo()
        {
            string uid = GuestAtHome();
            Type("click btnTeamSetup", "click unit_mistral");
            Assert.True(Shows("You have none of this unit yet."));
            // The team is unchanged on the device, and on the server it still lists two units.
            Assert.Equal(new[] { "marine", "bulldog" }, ActiveTeam().units);
            Assert.Equal(2, server.Player(uid)["inventories"]["mission_teams"][0]["units"].AsArray().Count);
        }

        [Fact]
        public void TheTeamPickBeforeTheLastStageShowsTheActiveTeamAndChangesItsMembers()
        {
            string uid = GuestAtHome();
            // Setting the last played level on the server and then restarting sends home's play
            // button to level 2's team pick.
            server.Player(uid)["user_extra"]["recently_played_level_id"] = "level_02";
            Restart();
            Type("wait 5", "click btnPlay");
            Assert.True(Shows("team_1"));
            Assert.Equal("Murdoch", After("Team 1"));

            // Changing the commander from the team pick and closing the window with its negative
            // button must update both the Team 1 row and the team commander label.
            Type("click UI Root/Anchor/panel mission teams main(Clone)/pnlMessageBox/commander/btnTeamSetup", "click commander_2",
                "click " + Window + "btnNegative", "wait 1");
            Assert.Equal("Rhodes", After("Team 1"));
            Assert.Equal("Rhodes", After("Team commander"));
        }

        [Fact]
        public void TheVersusTeamChangedInItsTablesIsSentAndComesBackWithItsLeader()
        {
            GuestAtHome();
            // The stock and team tables as the versus panel fills them.
            UIMCS_VSTeamSockTable stock = Make<UIMCS_VSTeamSockTable>("stock");
            stock.cellPrefab = (GameObject)Resources.Load("UI/cell team stock");
            foreach (OS_PD_CommanderInfo commander in OS_PlayerData.instance.inventoryCommanders)
                stock.addCell(commander);
            foreach (string unit in OS_UnitAbilityManager.instance.ally_units)
                stock.addCell(unit);
            UIMCS_VSTeamTable team = Make<UIMCS_VSTeamTable>("team");
            team.cellPrefab = (GameObject)Resources.Load("UI/cell team vs");
            foreach (OS_TeamMemberCommander commander in OS_TeamManager.instance.my_team.commanders)
                team.addCell(commander);
            foreach (OS_TeamMemberUnit unit in OS_TeamManager.instance.my_team.units)
                team.addCell(unit);
            Type("wait 1");
            // cells[3] is the Bulldog cell, and it shows 2 in stock.
            Assert.Equal("Bulldog", stock.cells[3].lblName.text);
            Assert.Equal("2", stock.cells[3].lblUnitCnt.text);

            // One more bulldog, Rhodes in and Murdoch, the leader, out.
            Type("click stock/cell team stock(Clone)_04/panelUnlocked/btnAdd", "click stock/cell team stock(Clone)_02/panelUnlocked/btnAdd",
                "click team/cell team vs(Clone)_01");
            // Adding one bulldog to the team takes one from stock, so 2 becomes 1.
            Assert.Equal("1", stock.cells[3].lblUnitCnt.text);
            // The change marks the team as needing a save; the sync sends it, and after a wait the
            // flag is cleared.
            Assert.True(OS_TeamManager.instance.needSave);
            OS_TeamManager.instance.syncMyTeamToServerIfNeeded();
            Type("wait 1");
            Assert.False(OS_TeamManager.instance.needSave);

            Restart();
            Type("wait 5");
            OS_Team myTeam = OS_TeamManager.instance.my_team;
            // After the restart the team has two bulldogs, and Rhodes is the only commander and
            // now the leader.
            Assert.Equal(2, myTeam.units.Single(u => u.unit_id == "bulldog").count);
            Assert.Equal(2, myTeam.units.Single(u => u.unit_id == "marine").count);
            OS_TeamMemberCommander leader = myTeam.commanders.Single();
            Assert.Equal("rhodes", leader.commander_id);
            Assert.True(leader.leader);
        }
    }
}

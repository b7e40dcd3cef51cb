/*
 * Debug overlay started by AppManager only in DEBUG_INTERNAL mode. It adds an FPS text child, and
 * the Space key toggles an IMGUI panel that lists the current level's id and name, its monster
 * groups with their counts, and the group currently active in the level controller.
 */
using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;

public class DebugManager : GlobalMonoSingleton<DebugManager> 
{
    private bool showDebugWindow = false;
    private Vector2 scrollPosition;

    public FpsText fps;

    public void Init()
    {
        LoadFps();
    }

    private void LoadFps()
    {
        // The FPS display is created as a child object named "_FpsText" under this singleton's
        // GameObject.
        fps = UnityUtils.AddComponentAsChild<FpsText>("_FpsText", _CachedGameObject, true);
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            showDebugWindow = !showDebugWindow;
        }
    }

    private void OnGUI()
    {
        // The panel is drawn only while toggled on, and OnGUI returns before touching level data.
        if (!showDebugWindow) return;
        GUI.backgroundColor = Color.black;

        uint levelId = LevelManager._CurrentId;
        // A level id of 0 is treated as no level loaded, and nothing is drawn.
        if(levelId != 0)
        {
            var levelData = TSingleton<Game.Data.DataManager>._Get.GetLevelData(levelId);

            GUILayout.BeginVertical();

            string display = string.Format("LevelID:{0}, LevelName:{1}, " , levelData.levelId, levelData.levelName);
            GUILayout.Label(display);

            // The scroll offset is stored in a field because OnGUI runs several times per frame
            // and must reuse the same position.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            Game.Data.MonsterData[] groups = TSingleton<Game.Data.DataManager>._Get.GetMonsterGroupFromLevel(levelId);
            for(int i = 0; i < groups.Length; i++)
            {
                GUILayout.Label("-------------------------------------");
                GUILayout.TextField("GroupID:" + groups[i].ID); //每个 Group 有多个相同的 Monster
                GUILayout.TextField("Count:" + groups[i].Num);
            }
            
            // The current group is read from LevelManager._Controller, so the panel shows it only
            // while a level controller exists.
            Game.Data.MonsterData monsterData = LevelManager._Controller.GetCurrentMonsterGroup();
            GUILayout.Label("-------------------------------------");
            GUILayout.TextField("CurrentGroupId:" + monsterData.ID);

            GUILayout.EndScrollView();

            GUILayout.EndVertical();
        }
    }
}

using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

namespace GracesGames._2DTileMapLevelEditor.Scripts.LevelBuilder
{
    /// <summary>
    /// Builds a level from its text: "name%{prop weights}%layers". Layers are split by a tab and
    /// start with their layer digit; rows are split by newlines, top row first; each cell ends with
    /// a comma and is EMPTY or "Tile|score", Tile being a prefab under Prefab/Square/.
    /// </summary>
    public class LevelBuilder : MonoBehaviour
    {
        /// <summary>
        /// The level texts under Resources config/level.
        /// </summary>
        public List<TextAsset> LevelDBPlist;

        public GameObject TileLevelParent;

        public List<ChunkCollider> _AllChunkSqueue = new List<ChunkCollider>();

        List<ChunkCollider> _chunkPool = new List<ChunkCollider>();
        List<ChunkCollider> _fixtionPool = new List<ChunkCollider>();

        void Awake()
        {
            LevelDBPlist = new List<TextAsset>(Resources.LoadAll<TextAsset>("config/level"));
            TileLevelParent = new GameObject("TileLevel");
            TileLevelParent.transform.SetParent(transform, false);
            TileLevelParent.transform.localScale = Vector3.one * 0.5f;
        }

        /// <summary>
        /// Builds the pieces, reusing parked ones of the same tile, then calls back.
        /// </summary>
        public void LoadLevelUsingStr(string layers, CommonWorkFlow.Callback callback)
        {
            _AllChunkSqueue = new List<ChunkCollider>();
            foreach (string layer in layers.Split('\t'))
            {
                string[] rows = layer.Trim().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (rows.Length < 2)
                { continue; }
                Transform layerTran = TileLevelParent.transform.Find("Layer " + rows[0].Trim());
                if (layerTran == null)
                {
                    layerTran = new GameObject("Layer " + rows[0].Trim()).transform;
                    layerTran.SetParent(TileLevelParent.transform, false);
                }
                int rowCount = rows.Length - 1;
                for (int i = 0; i < rowCount; i++)
                {
                    string[] cells = rows[i + 1].Trim().Split(',');
                    // Each cell ends with a comma, so the last part is empty.
                    for (int j = 0; j < cells.Length - 1; j++)
                    {
                        string[] tile = cells[j].Trim().Split('|');
                        if (tile[0] == "EMPTY")
                        { continue; }
                        ChunkCollider chunk = TakeChunk(tile[0], layerTran);
                        chunk.transform.localPosition = new Vector3(j, rowCount - 1 - i, 0);
                        chunk.initChunk(int.Parse(tile[1]));
                        _AllChunkSqueue.Add(chunk);
                    }
                }
            }
            callback();
        }

        ChunkCollider TakeChunk(string tile, Transform layerTran)
        {
            ChunkCollider chunk = _chunkPool.Find(c => c.name == tile) ?? _fixtionPool.Find(c => c.name == tile);
            if (chunk == null)
            {
                chunk = Instantiate(Resources.Load<GameObject>("Prefab/Square/" + tile), layerTran).GetComponent<ChunkCollider>();
                chunk.name = tile;
            }
            _chunkPool.Remove(chunk);
            _fixtionPool.Remove(chunk);
            chunk.transform.SetParent(layerTran, false);
            return chunk;
        }

        public void EnQueueChunkPool(ChunkCollider chunk)
        {
            chunk.gameObject.SetActive(false);
            _chunkPool.Add(chunk);
        }

        public void EnQueueFixtionPool(ChunkCollider chunk)
        {
            chunk.gameObject.SetActive(false);
            _fixtionPool.Add(chunk);
        }

        /// <summary>
        /// Loads config/level/Level_n and starts its battle.
        /// </summary>
        public void OnInitLevelData(int levelNum)
        {
            MapRoot mapRoot = GameController._instance.mapRoot;
            string[] strs = Resources.Load<TextAsset>("config/level/Level_" + levelNum).text.Split('%');
            mapRoot.initPropCreate(SimpleJson.SimpleJson.DeserializeObject<JsonObject>(strs[1]));
            LoadLevelUsingStr(strs[2], () =>
            {
                mapRoot.BaseColliders = _AllChunkSqueue;
                mapRoot.gameMargin.SetActive(true);
                mapRoot.shootGun.MovingColliderTrans.gameObject.SetActive(true);
                mGameData.currentSquareCount = _AllChunkSqueue.FindAll(c => c.colliderType == ColliderType.square).Count;
                mapRoot.shootGun.InitBallList();
                PanelManager.instance.uIBattle.InitLifes();
                // The result panels stop the brick and prop sounds; a battle turns them back on.
                if (PanelManager.instance.uIMusic.CurrentMusicState())
                {
                    SoundManager.Instance.OpenBrickAudio();
                }
                mapRoot.isLoadingFinish = true;
            });
        }
    }
}

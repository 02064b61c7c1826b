/*
 * Builds and rebuilds the tile grid from game.map and handles tile hover and selection. Map edits
 * are queued as QueueItems, and Update starts one MapAction coroutine at a time. Starts are gated
 * by game.map.editing, which MapAction sets for its whole run. CREATE generates every tile, MODIFY
 * rebuilds the 3x3 block around one coordinate, and DESTROY removes every tile and then this
 * GameObject. Generating tiles also records spawn coordinates, the target and the base agent, and
 * a finished CREATE or MODIFY makes live mobs recompute their paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class MapHandler : MonoBehaviour
{
    private GameHandler game;

    public GameObject tileHandler;
    public LayerMask gridMask;
    public TypeList tilePrefabs;

    public Tile hoverTile;
    public Tile activeTile;

    public Queue<QueueItem> queue = new Queue<QueueItem>();
    public enum Action
    {
        CREATE = 0,
        MODIFY = 1,
        DESTROY = 2
    }

    public class QueueItem
    {
        public Action action;
        public Vector2 coord;

        public QueueItem(Action actionIn)
        {
            action = actionIn;
            coord = Vector2.zero;
        }

        public QueueItem(Action actionIn, Vector2 coordIn)
        {
            action = actionIn;
            coord = coordIn;
        }
    }

    /// <summary>
    /// (-1,-1) lies outside the 0-based grid and stands for no hovered tile.
    /// </summary>
    public Vector2 hoverCoord = new Vector2(-1, -1);

    public GameObject rangeIndicatorPrefab;
    // Temp AoE for turrets
    [HideInInspector]
    public GameObject rangeIndicator;

    IEnumerator MapAction(QueueItem command)
    {
        // Hover and selection are cleared first because the tiles they refer to are about to be
        // replaced.
        activeTile = hoverTile = null;
        hoverCoord = new Vector2(-1, -1);
        game.eventHandler.currentCond.tileType = string.Empty;
        game.map.editing = true;

        List<Vector2> coords;
        if (command.action == Action.MODIFY)
            coords = GetAdjCoordinates(command.coord);
        else
            coords = GetAllCoordinates();
        foreach (Vector2 coord in coords) {
            // Destroying before generating matters, because GenTile skips any coordinate still in
            // game.map.tiles.
            if (command.action != Action.CREATE)
                DestroyTile(coord);

            if (command.action != Action.DESTROY)
                GenTile(coord);
            // Yields once per tile, spreading the build over frames.
            yield return new WaitForSeconds(0.0f);
        }
        game.map.editing = false;
        if (command.action == Action.DESTROY)
            Destroy(gameObject);
        else
            game.waveHandler.UpdatePaths();
    }

    List<Vector2> GetAllCoordinates()
    {
        List<Vector2> coords = new List<Vector2>();
        for (int x = 0; x < game.map.size.x; x++)
        {
            for (int y = 0; y < game.map.size.y; y++)
                coords.Add(new Vector2(x, y));
        }
        // Shuffled so tiles appear in random order.
        PathFinder.ShuffleList(coords);
        return coords;
    }

    List<Vector2> GetAdjCoordinates(Vector2 tile)
    {
        // Includes the centre and may include off-map coordinates, which GenTile and DestroyTile
        // ignore.
        List<Vector2> coords = new List<Vector2>();
        for (int x = -1; x <= 1; x++) {
            for (int y = -1; y <= 1; y++)
                coords.Add(tile + new Vector2(x, y));
        }
        PathFinder.ShuffleList(coords);
        return coords;
    }

    // Generate a specific tile
    public void GenTile(Vector2 coord)
    {
        if (!game.map.ContainsCoord(coord) || game.map.tiles.ContainsKey(coord))
            return;

        string type = game.map.GetTypeAtCoord(coord);
        // Every type except FFFFFF draws its four quadrant pieces from the 000000 set; FFFFFF uses
        // its own.
        string quadType = type != "FFFFFF" ? "000000" : type;

        GameObject tile = Instantiate(tileHandler, new Vector3(coord.x, 0.0f, coord.y), tileHandler.transform.rotation);
        tile.transform.parent = transform;
        tile.transform.name = coord.x + "_" + coord.y;
        game.map.tiles[coord] = new Tile(coord, tile, type);

        List<Quad> quads = GenID(coord, type);
        for (int i = 0; i < quads.Count; i++) {
            TileType tileType = tilePrefabs.GetType(quadType);

            GameObject tileIn = tileType.GetQuad(quads[i].id);
            if (!tileIn)
                continue;

            // (i + 1) * 90 - 90 rotates quadrants 0 to 3 by 0, 90, 180 and 270 degrees.
            GameObject tileGO = Instantiate(tileIn, tile.transform.position, Quaternion.Euler(new Vector3(-90.0f, (i + 1) * 90 - 90, 0.0f)));
            tileGO.transform.parent = tile.transform;
            tileGO.transform.name = quads[i].quad;
        }

        // Types other than FFFFFF and 000000 get one extra prefab on top of the quadrants. 8ED70F
        // adds its coordinate to game.spawn once. DF463E sets game.target and game.map.baseAgent;
        // if several tiles have it, the last one generated in shuffled order wins.
        if (type != "FFFFFF" && type != "000000") {
            TileType tileType = tilePrefabs.GetType(type);
            if (tileType != null) {
                GameObject tileIn = tileType.GetQuad(type);

                GameObject tileGO = Instantiate(tileIn, tile.transform.position, tileIn.transform.rotation);
                tileGO.transform.parent = tile.transform;
                if (type == "8ED70F" && !game.spawn.Contains(coord))
                    game.spawn.Add(coord);
                else if (type == "DF463E") {
                    game.target = coord;
                    game.map.baseAgent = tileGO.GetComponent<BaseAgent>();
                }
            }
        }
    }

    // destroy specific tile
    public void DestroyTile(Vector2 coord)
    {
        if (!game.map.ContainsCoord(coord) || !game.map.tiles.ContainsKey(coord))
            return;
        // Removing the key right away lets GenTile rebuild this coordinate in the same MapAction.
        game.map.tiles[coord].tile.GetComponent<TileHandler>().Despawn();
        game.map.tiles.Remove(coord);
    }

    // Generate mega texture quad id
    List<Quad> GenID(Vector2 pos, string type)
    {
        // For each quadrant j from 0 to 3, builds an id from which neighbours share this tile's
        // type. Digits 1 and 2 stand for the two edge neighbours and 3 for the diagonal between
        // them; "0" means none match, and neighbours off the map count as different.
        List<Quad> quads = new List<Quad>();
        List<Vector2> evenQuadOffsets = new List<Vector2>(new Vector2[] { new Vector2(-1, 0), new Vector2(0, 1), new Vector2(-1, 1) });
        List<Vector2> oddQuadOffsets = new List<Vector2>(new Vector2[] { new Vector2(0, 1), new Vector2(1, 0), new Vector2(1, 1) });
        for (int j = 0; j < 4; j++) {
            string id = string.Empty;
            List<Vector2> change = j % 2 == 0 ? evenQuadOffsets : oddQuadOffsets;
            // Quadrants 2 and 3 negate the lists in place after each list's one unnegated use, so
            // j = 2 checks (1,0), (0,-1), (1,-1) and j = 3 checks (0,-1), (-1,0), (-1,-1).
            if (j > 1) {
                // Invert
                for (int i = 0; i < change.Count; i++) {
                    change[i] = change[i] * -1;
                }
            }
                
            for (int i = 0; i < change.Count; i++) {
                // Corners
                if (i == change.Count - 1 && id.Length < 2)
                    continue;
                Vector2 adjCoord = new Vector2(pos.x + change[i].x, pos.y + change[i].y);
                if (game.map.ContainsCoord(adjCoord))
                    id += game.map.GetTypeAtCoord(adjCoord) == type ? (i + 1).ToString() : string.Empty;
            }
            if (id == string.Empty)
                id = "0";
            quads.Add(new Quad(j.ToString(), id));
        }
        return quads;
    }

    public void GenMap()
    {
        queue.Enqueue(new QueueItem(Action.CREATE));
    }

    public void EditTerrain(string newTerrain)
    {
        EditTerrain(activeTile, newTerrain);
    }

    public void EditTerrain(Tile tile, string newTerrain)
    {
        // Nothing happens when no tile is given, the terrain is unchanged or tilePrefabs rejects
        // the type.
        if (tile == null)
            return;
        if (newTerrain == tile.terrain)
            return;

        if (!tilePrefabs.ValidType(newTerrain))
            return;

        tile.terrain = newTerrain;

        game.map.SetTypeAtCoord(tile, tile.terrain);
        // Rebuilding the 3x3 block lets the neighbours' quadrant ids pick up the new type.
        queue.Enqueue(new QueueItem(Action.MODIFY, tile.coord));
    }

    public void ClearMap()
    {
        queue.Enqueue(new QueueItem(Action.DESTROY));
    }

    void Start()
    {
        game = gameObject.GetComponent<GameHandler>();
        // Cleared before GenMap so that Update can start the queued CREATE.
        game.map.editing = false;
        GenMap();
        rangeIndicator = Instantiate(rangeIndicatorPrefab);
        rangeIndicator.transform.parent = transform;
        rangeIndicator.GetComponent<Renderer>().enabled = false;
    }

    void Update()
    {
        if (queue.Count > 0 && !game.map.editing) {
            QueueItem command = queue.Dequeue();
            StartCoroutine(MapAction(command));
        }

        // Update tiles
        if (hoverTile != null && !hoverTile.tile)
            hoverTile = null;
        // Unity's bool test on a destroyed GameObject is false, so these drop references to tiles
        // despawned by a MapAction.
        if (activeTile != null && !activeTile.tile)
            activeTile = null;
    }

    void LateUpdate()
    {
        // Hover and selection are frozen while a MapAction runs, and clicks over UI never change
        // the selection.
        if (game.eventHandler.currentCond.state == UIState.PLAYING && !game.map.editing) {
            // Hover & select tile
            HoverTile();
            if (!HitInfo.hitUI)
                SelectTile();
        }
    }

    // Highlight a tile if hovering over it
    void HoverTile()
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, gridMask)) {
            // The hit point is rounded to the nearest integer grid coordinate, so a hit at (3.4,
            // 0, 6.6) gives (3, 7); over UI it becomes (-1,-1), which clears the hover.
            Vector2 hoverCoordNext = !HitInfo.hitUI ? new Vector2(Mathf.Round(hit.point.x), Mathf.Round(hit.point.z)) : new Vector2(-1, -1);
            if (hoverCoordNext != hoverCoord) {
                // The selected tile keeps its highlight when the pointer leaves it.
                if (hoverTile != null && hoverTile != activeTile)
                    hoverTile.tile.GetComponent<TileHandler>().Deactivate();

                hoverTile = game.map.tiles.ContainsKey(hoverCoordNext) ? game.map.tiles[hoverCoordNext] : null;
                if (hoverTile != null && hoverTile != activeTile)
                    hoverTile.tile.GetComponent<TileHandler>().Activate();

                hoverCoord = hoverCoordNext;
            }
        }
    }

    // Select or deselect a tile when clicked
    void SelectTile()
    {
        if (Input.GetMouseButtonUp(0)) {
            // Clicking a different tile, or an empty spot where hoverTile is null, moves the
            // selection; clicking the selected tile again clears it.
            if (activeTile != hoverTile) {
                if (activeTile != null)
                    activeTile.tile.GetComponent<TileHandler>().Deactivate();

                activeTile = hoverTile;
                if (activeTile != null)
                    activeTile.tile.GetComponent<TileHandler>().Activate();

                // do range indicator
                if (activeTile != null && activeTile.tile.transform.childCount == 5) {
                    GameObject agentGO = activeTile.tile.transform.GetChild(4).gameObject;
                    TurretAgent agent = agentGO.GetComponent<TurretAgent>();
                    if (agent) {
                        float range = agent.range;
                        rangeIndicator.GetComponent<Renderer>().enabled = true;
                        // Range 3 gives a localScale of (4, 1, 4).
                        rangeIndicator.transform.localScale = new Vector3(range + 1, 1.0f, range + 1);
                        rangeIndicator.transform.position = agent.transform.position;
                    }
                    else {
                        rangeIndicator.GetComponent<Renderer>().enabled = false;
                    }
                }
                else {
                    rangeIndicator.GetComponent<Renderer>().enabled = false;
                }
            }
            else if (activeTile != null && hoverTile != null) {
                activeTile = null;
                rangeIndicator.GetComponent<Renderer>().enabled = false;
            }
        }
    }
}

/*
 * Finds a grid route with a randomised best-first search. FindPath grows a node list from start.
 * Each round it picks at random one of the up to three unchecked nodes nearest end by
 * straight-line distance, and adds that node's in-map, unvisited, walkable 4-neighbours. The route
 * is then read back through the previous links. Search state lives in static fields that each call
 * overwrites, so calls must not overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Node
{
    public Vector2 coord;
    public Node previous;
    public float estDist;
    public bool check;

    public Node(Vector2 coordIn, Node previousIn, Vector2 target)
    {
        coord = coordIn;
        previous = previousIn;

        // Straight-line distance to the target, the only ordering the search uses.
        estDist = Vector2.Distance(coordIn, target);
    }
}

public static class PathFinder
{
    private static Map map;
    private static Vector2 start, end;

    public static Queue<Vector2> FindPath(Map mapIn, Vector2 startIn, Vector2 endIn)
    {
        map = mapIn;
        start = startIn;
        end = endIn;

        Node initial = new Node(start, null, end);
        nodes = new List<Node>(new Node[] { initial });
        Node closest = initial;

        // At most one expansion per map cell.
        for (int i = 0; i < map.size.x * map.size.y; i++) {
            List<Node> exclude = new List<Node>();
            for (int z = 0; z < 3; z++) {
                Node tempClosest = FindClosest(exclude);
                if (tempClosest != null)
                    exclude.Add(tempClosest);
            }
            // No unchecked nodes are left, so end cannot be reached from start.
            if (exclude.Count == 0)
                break;
            closest = exclude[Random.Range(0, exclude.Count)];

            if (closest.coord == end)
                break;
            AddAdjacent(closest, map, nodes, end);
            closest.check = true;
        }

        List<Vector2> route = new List<Vector2>(new Vector2[] { closest.coord });

        while (closest.previous != null) {
            closest = closest.previous;
            route.Add(closest.coord);
        }
        route.Reverse();

        // The queue begins with start itself and ends with end; if the search stopped anywhere
        // else, null is returned.
        if (route[route.Count - 1] == end) {
            return new Queue<Vector2>(route);
        }
        return null;
    }

    private static void AddAdjacent(Node centre, Map map, List<Node> nodes, Vector2 target)
    {
        List<Vector2> adjCoords = new List<Vector2>(new Vector2[]{ new Vector2(1, 0), new Vector2(0, 1), new Vector2(-1, 0), new Vector2(0, -1) });
        ShuffleList(adjCoords);

        foreach (Vector2 adjCoord in adjCoords) {
            Vector2 coord = centre.coord + adjCoord;
            if (ValidTile(coord))
                nodes.Add(new Node(coord, centre, target));
        }
    }

    private static bool ValidTile(Vector2 coord)
    {
        if (!map.ContainsCoord(coord))
            return false;

        // Each coordinate enters the list once, so the first parent recorded for it is kept.
        if (NodeExists(coord))
            return false;

        // Only 000000 tiles are walkable, but start and end pass this check whatever their type.
        if (coord != start && coord != end && map.GetTypeAtCoord(coord) != "000000")
            return false;

        return true;
    }

    private static bool NodeExists(Node check)
    {
        return NodeExists(check.coord);
    }

    private static bool NodeExists(Vector2 check)
    {
        foreach (Node node in nodes) {
            if (node.coord == check)
                return true;
        }
        return false;
    }

    private static List<Node> nodes = new List<Node>();

    private static Node FindClosest(List<Node> exclude = null)
    {
        Node closest = null;
        foreach (Node node in nodes) {
            // Checked and excluded nodes are skipped; on equal distance the earlier node is kept.
            if (node != null && exclude.Contains(node))
                continue;
            if (closest == null && !node.check)
                closest = node;
            else if (!node.check && node.estDist < closest.estDist)
                closest = node;
        }
        return closest;
    }

    public static void ShuffleList<T>(List<T> list)
    {
        // Fisher-Yates in place; Random.Range with ints excludes its maximum, so the swap index
        // lies in [i, Count).
        for (int i = 0; i < list.Count; i++) {
            T temp = list[i];
            int randomIndex = Random.Range(i, list.Count);
            list[i] = list[randomIndex];
            list[randomIndex] = temp;
        }
    }
}

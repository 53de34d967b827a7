/*
 * Finds grid routes between two cells of a GameMap. GetPath runs an A* search over four orthogonal
 * moves, scored by step count plus a truncated straight-line distance, with its open list kept
 * sorted by total cost. GetFastPath just walks the axes. Both return the cells after the start, up
 * to and including the end.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using RTSEngine.GameLogic;
using RTSEngine.Entities;

namespace RTSEngine.IA.Pathfinding
{
	class Pathfinder
	{
		/// <summary>
		/// Walks X to alignment first, then Y, one cell per step and without consulting the map:
		/// (0,0) to (2,1) gives (1,0), (2,0), (2,1); equal points give an empty list.
		/// </summary>
		public List<Point> GetFastPath(int xStart, int yStart, int xEnd, int yEnd, GameMap pGameMap)
		{
			List<Point> lstPath = new List<Point>();
			while (xStart != xEnd || yStart != yEnd)
			{
				if (xStart < xEnd)
				{
					lstPath.Add(new Point(++xStart, yStart));
				}
				else if (xStart > xEnd)
				{
					lstPath.Add(new Point(--xStart, yStart));
				}
				else if (yStart < yEnd)
				{
					lstPath.Add(new Point(xStart, ++yStart));
				}
				else if (yStart > yEnd)
				{
					lstPath.Add(new Point(xStart, --yStart));
				}
			}

			return lstPath;
		}

		/// <summary>
		/// CurrentCost is the steps from the start, TotalCost adds the heuristic, and Parent links
		/// back toward the start for rebuilding the path.
		/// </summary>
		private class Node
		{
			private int _iX;
			private int _iY;
			private Node _parent;
			private int _iTotalCost;
			private int _iCurrentCost;

			public int X
			{
				get { return _iX; }
				set { _iX = value; }
			}

			public int Y
			{
				get { return _iY; }
				set { _iY = value; }
			}

			public Node Parent
			{
				get { return _parent; }
				set { _parent = value; }
			}

			public int TotalCost
			{
				get { return _iTotalCost; }
				set { _iTotalCost = value; }
			}

			public int CurrentCost
			{
				get { return _iCurrentCost; }
				set { _iCurrentCost = value; }
			}
			
		}

		private List<Node> _lstOpen = new List<Node>();
		private List<Node> _lstClose = new List<Node>();
		private int[,] directions = new int[4, 2] { { 0, 1 }, { 0, -1 }, { 1, 0 }, { -1, 0 } };

		private float HeuristicToEnd(int pStartX, int pStartY, int pEndX, int pEndY)
		{
			// Euclidean distance, e.g. (0,0) to (3,4) gives 5; callers cast it to int, truncating.
			return (float)Math.Sqrt((pStartX - pEndX) * (pStartX - pEndX) + (pStartY - pEndY) * (pStartY - pEndY));
		}

		private void AddNodeToOpenList(Node pNode)
		{
			// Inserts before the first strictly larger TotalCost, keeping the list ascending with
			// ties served in arrival order, so index 0 is always the cheapest.
			int index = 0;
			for (; index < _lstOpen.Count; index++)
			{
				if (pNode.TotalCost < _lstOpen[index].TotalCost) break;
			}
			_lstOpen.Insert(index, pNode);
		}

		private bool IsInClose(int x, int y)
		{
			foreach (Node oNode in _lstClose)
			{
				if (oNode.X == x && oNode.Y == y)
				{
					return true;
				}
			}

			return false;
		}

		private bool IsInOpen(int x, int y)
		{
			foreach (Node oNode in _lstOpen)
			{
				if (oNode.X == x && oNode.Y == y)
				{
					return true;
				}
			}

			return false;
		}

		private List<Point> DoPath(Node pLastNode)
		{
			Node node = pLastNode;
			List<Point> lstRet = new List<Point>();
			// The start node has no parent, so it is left out; reversing puts the step after the
			// start first and the end last.
			while (node.Parent != null)
			{
				lstRet.Add(new Point(node.X, node.Y));
				node = node.Parent;
			}
			lstRet.Reverse();
			return lstRet;
		}

		/// <summary>
		/// The open and closed lists are fields, cleared at the start of each call.
		/// </summary>
		public List<Point> GetPath(int xStart, int yStart, int xEnd, int yEnd, GameMap pGameMap)
		{
			_lstOpen.Clear();
			_lstClose.Clear();
			Node oCurrentNode = new Node();
			oCurrentNode.X = xStart;
			oCurrentNode.Y = yStart;
			oCurrentNode.Parent = null;
			oCurrentNode.CurrentCost = 0;
			oCurrentNode.TotalCost = (int)HeuristicToEnd(oCurrentNode.X, oCurrentNode.Y, xEnd, yEnd);
			_lstOpen.Add(oCurrentNode);

			// A* algorithm
			while (_lstOpen.Count > 0)
			{
				Node oNode = _lstOpen[0];
				_lstOpen.RemoveAt(0);
				
				// shortest path has been found
				if (oNode.X == xEnd && oNode.Y == yEnd)
				{
					return DoPath(oNode);
				}

				for (int i = 0; i < directions.GetLength(0); i++)
				{
					int x = oNode.X + directions[i, 0];
					int y = oNode.Y + directions[i, 1];

					// A cell already in the open list keeps its first parent and cost; the start
					// cell's own walkability is never checked.
					if (x >= 0 && x < pGameMap.PhysicMap.Width && y >= 0 && y < pGameMap.PhysicMap.Height && pGameMap.Walkable[x, y] && !IsInClose(x, y) && !IsInOpen(x, y))
					{
						Node oChildNode = new Node();
						oChildNode.X = x;
						oChildNode.Y = y;
						oChildNode.Parent = oNode;
						oChildNode.CurrentCost = oNode.CurrentCost + 1;
						oChildNode.TotalCost = oChildNode.CurrentCost + (int)HeuristicToEnd(x, y, xEnd, yEnd);
						AddNodeToOpenList(oChildNode);					
					}
				}
				
				// Expanded nodes are closed; if the open list runs dry the goal is unreachable and
				// null is returned, unlike the empty list when start equals end.
				_lstClose.Add(oNode);
			}

			// no path found
			return null;
		}
	}
}

/*
 * Serializable data for one template piece: its id, position, mesh arrays and the ids of the
 * pieces it connects to. CreateMesh builds a new Mesh from the stored arrays on each call, and
 * PuzzleController resolves Connections into piece controllers.
 */
using System;
using UnityEngine;

namespace Alsanor.Adv5.Puzzle
{
    [Serializable]
    public class PuzzlePiece
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private Vector2 position;
        [SerializeField]
        private Vector3[] verticies;
        [SerializeField]
        private int[] triangles;
        [SerializeField]
        private Vector2[] uv;
        [SerializeField]
        private int[] connections;
        
        public int Id => id;
        public Vector2 Position => position;
        public int[] Connections => connections;
        
        public PuzzlePiece(int id, Vector2 position, Vector3[] verticies, int[] triangles, Vector2[] uv, int[] connections)
        {
            this.id = id;
            this.position = position;
            this.verticies = verticies;
            this.triangles = triangles;
            this.uv = uv;
            this.connections = connections;
        }

        public Mesh CreateMesh()
        {
            // The initializer sets vertices before triangles, as Unity rejects triangle indices
            // that point past the current vertex array.
            var mesh = new Mesh
            {
                vertices = verticies,
                triangles = triangles,
                uv = uv
            };
            return mesh;
        }
    }
}

/*
 * Chooses and shows the 3D model for a construction piece from its level and length, stretching
 * meshes when the length falls between stock sizes. Each level has four size variants, and each
 * variant holds mint, damaged, optional roof and optional build-mode objects. Init hides every
 * model, picks the level config and size band, activates that variant and scales its meshes.
 * UpdateDamage then swaps mint for damaged, and SetAsRoof shows the roof object. Stretched meshes
 * and each child's unstretched mesh and offset live in static dictionaries shared by all placers.
 */
using UnityEngine;
using System.Collections.Generic;

public class PieceModelPlacer : MonoBehaviour
{
    [System.Serializable]
    public struct PieceDamageConfig
    {

        public enum PiecePart
        {
            Mint, Damaged
            , Roof
        }

        /// <summary>
        /// Extra z offset added to the roof when it is flipped.
        /// </summary>
        private const float flipRotationError = 3.7f;

        public GameObject mintCondition;
        public GameObject damaged;
        public GameObject roof;
        public GameObject buildMode;

        /// <summary>
        /// Stretched meshes are cached by part, material, level, length in hundredths and child, so
        /// pieces of the same kind and length share one mesh for each child.
        /// </summary>
        private static Dictionary<PiecePart, Dictionary<ConstructionPiece.PieceType, Dictionary<int, Dictionary<int, Mesh>>>> pieceScaledMeshes = new Dictionary<PiecePart, Dictionary<ConstructionPiece.PieceType, Dictionary<int, Dictionary<int, Mesh>>>>();

        /// <summary>
        /// Each stretched child's mesh and offset before its first stretch, so stretching it again
        /// starts from them and not from the last stretch.
        /// </summary>
        private static Dictionary<MeshFilter, KeyValuePair<Mesh, float>> unstretched = new Dictionary<MeshFilter, KeyValuePair<Mesh, float>>();

        /// <summary>
        /// In the Build view, a variant with a buildMode object shows only that. Otherwise the mint
        /// object follows the flag, and the damaged, roof and buildMode objects are hidden.
        /// </summary>
        public void SetActive(bool active)
        {
            if (GameViewBehaviour.currentGameView == GameViewController.GameView.Build && buildMode != null)
            {
                buildMode.SetActive(active);
                this.mintCondition.SetActive(false);
                this.damaged.SetActive(false);
                if (this.roof != null)
                {
                    this.roof.SetActive(false);
                }
            }
            else
            {
                this.mintCondition.SetActive(active);
                this.damaged.SetActive(false);
                if (this.roof != null)
                {
                    this.roof.SetActive(false);
                }
                if (buildMode != null)
                {
                    buildMode.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The damaged object shows below half health: 4 of 10 gives 0.4, so it replaces the mint
        /// one.
        /// </summary>
        public void UpdateStatus(float maxHealth, float currentHealth)
        {
            bool damagedState = currentHealth/maxHealth < 0.5f;

            this.mintCondition.SetActive(!damagedState);
            this.damaged.SetActive(damagedState);
        }

        public GameObject GetActive(bool isRoof)
        {
            if (this.damaged.activeSelf)
            {
                return this.damaged;
            }
            return this.mintCondition;
        }

        /// <summary>
        /// Each of mint, damaged and roof that is set is stretched on its own, in its own cache
        /// branch.
        /// </summary>
        public void ScaleMesh(float length, float pieceLength, ConstructionPiece.PieceType type, int level)
        {
            if (mintCondition != null)
            {
                ScaleMeshFor(this.mintCondition, PiecePart.Mint, length, pieceLength, type, level);
            }
            if (damaged != null)
            {
                ScaleMeshFor(this.damaged, PiecePart.Damaged, length, pieceLength, type, level);
            }
            if (roof != null)
            {
                ScaleMeshFor(this.roof, PiecePart.Roof, length, pieceLength, type, level);
            }
        }

        private void ScaleMeshFor(GameObject go, PiecePart partType, float length, float pieceLength, ConstructionPiece.PieceType type, int level)
        {
            var child = 0;
            // child counts mesh filters in the order they are found, giving each its own cache
            // entry.
            foreach (var meshFilter in go.GetComponentsInChildren<MeshFilter>())
            {
                if (meshFilter == null)
                {
                    return;
                }
                KeyValuePair<Mesh, float> original;
                // The first visit records the mesh and y offset, so later stretches always scale
                // from the stock model.
                if (!unstretched.TryGetValue(meshFilter, out original))
                {
                    original = new KeyValuePair<Mesh, float>(meshFilter.sharedMesh, meshFilter.gameObject.transform.localPosition.y);
                    unstretched[meshFilter] = original;
                }

                // Lengths are cut to hundredths for the key, so 3.999 and 3.99 share a cached
                // mesh; the child's place in the part takes the last two digits.
                var lengthKey = (int)(length * 100) * 100 + child++;
                if (!pieceScaledMeshes.ContainsKey(partType))
                {
                    pieceScaledMeshes[partType] = new Dictionary<ConstructionPiece.PieceType, Dictionary<int, Dictionary<int, Mesh>>>();
                }
                if (!pieceScaledMeshes[partType].ContainsKey(type))
                {
                    pieceScaledMeshes[partType][type] = new Dictionary<int, Dictionary<int, Mesh>>();
                }
                if (!pieceScaledMeshes[partType][type].ContainsKey(level))
                {
                    pieceScaledMeshes[partType][type][level] = new Dictionary<int, Mesh>();
                }
                // On a cache miss the filter is reset to the stock mesh and read through .mesh,
                // which gives this filter its own mesh instance, so the stock asset is not
                // altered. Vertex z values are scaled by length over stock size: 4.5 over 4 gives
                // 1.125.
                if (!pieceScaledMeshes[partType][type][level].ContainsKey(lengthKey))
                {
                    meshFilter.sharedMesh = original.Key;
                    var scaledMesh = meshFilter.mesh;
                    var newVertices = new List<Vector3>();
                    foreach (var vertex in scaledMesh.vertices)
                    {
                        var newVertex = vertex;
                        newVertex.z = vertex.z * length / pieceLength;
                        newVertices.Add(newVertex);
                    }
                    scaledMesh.vertices = newVertices.ToArray();
                    pieceScaledMeshes[partType][type][level][lengthKey] = scaledMesh;
                }

                // Assigning the cached mesh as shared lets every piece with the same key use one
                // mesh. The child's y offset scales by the same ratio from its recorded value.
                meshFilter.sharedMesh = pieceScaledMeshes[partType][type][level][lengthKey];

                var pos = meshFilter.gameObject.transform.localPosition;
                pos.y = original.Value * length / pieceLength;
                meshFilter.gameObject.transform.localPosition = pos;
            }
        }

        /// <summary>
        /// Flipping turns the roof 180 degrees about z and about x, mirrors its x offset and moves
        /// it by flipRotationError along z.
        /// </summary>
        public void SetAsRoof(bool flip)
        {
            this.roof.SetActive(true);
            if (flip)
            {
                this.roof.transform.Rotate(Vector3.forward, 180);
                this.roof.transform.Rotate(Vector3.right, 180);
                var pos = this.roof.transform.localPosition;
                pos.x *= -1;
                pos.z += flipRotationError;
                this.roof.transform.localPosition = pos;
            }
        }

    }
    /// <summary>
    /// Four size variants of one level, for stock lengths 2, 4, 6 and 8 as picked in Init.
    /// </summary>
    [System.Serializable]
    public struct PieceLevelConfig
    {
        public PieceDamageConfig piece1;
        public PieceDamageConfig piece2;
        public PieceDamageConfig piece3;
        public PieceDamageConfig piece4;
        public void SetActive(bool active)
        {
            piece1.SetActive(active);
            piece2.SetActive(active);
            piece3.SetActive(active);
            piece4.SetActive(active);
        }
    }

    public PieceLevelConfig[] levelConfigs;

    /// <summary>
    /// The chosen variant, held by value. Its fields are object references, so calls on the copy
    /// reach the same scene objects. It is null when no size band matched.
    /// </summary>
    PieceDamageConfig? activePiece;

    public ConstructionPiece piece;

    private bool isRoof = false;

    /// <summary>
    /// Hides every model of every level; Init calls it again before choosing a variant.
    /// </summary>
    void Awake()
    {
        foreach (var config in levelConfigs)
        {
            config.SetActive(false);
        }
    }

    public GameObject GetActivePiece() {
        if (activePiece.HasValue) {
            return activePiece.Value.GetActive(this.isRoof);
        }

        return null;
    }

    public void UpdateDamage(float maxHealth, float currentHealth)
    {
        if (activePiece.HasValue)
        {
            activePiece.Value.UpdateStatus(maxHealth, currentHealth);
        }
    }

    public void Init(float length)
    {
        var level = piece.pieceLevel;
        var type = piece.type;
        // Levels above the array length use the last entry: with three configs, level 5 reads
        // index 2.
        var config = levelConfigs[Mathf.Min(level, levelConfigs.Length)-1];
        var currentPos = this.transform.position;
        // Each call adds a random 0 to 0.04 to the world z.
        currentPos.z = currentPos.z + UnityEngine.Random.Range(0f, 0.04f);
        this.transform.position = currentPos;

        if (length < 0)
        {
            length *= -1;
        }

        Awake();

        // Lengths at or below 0.4 match no band, leaving activePiece null so no model shows.
        int pieceLength = 0;

        activePiece = null;
        // Length bands: up to 3 uses the 2 model, up to 5 the 4, up to 7 the 6; the last test also
        // takes anything above 0.4, so every longer length uses the 8 model.
        if (Mathf.Abs(length - 2) <= 1)
        {
            pieceLength = 2;
            activePiece = config.piece1;
        }
        else if (Mathf.Abs(length - 4) <= 1)
        {
            pieceLength = 4;
            activePiece = config.piece2;
        }
        else if (Mathf.Abs(length - 6) <= 1)
        {
            pieceLength = 6;
            activePiece = config.piece3;
        }
        else if (Mathf.Abs(length - 8) < 1 || length > 0.4f)
        {
            pieceLength = 8;
            activePiece = config.piece4;
        }

        if (activePiece.HasValue)
        {
            activePiece.Value.SetActive(true);
            // Scaling is skipped when the length matches the stock size to the hundredth: 4 uses
            // the 4 model as is, while 4.5 is stretched from it.
            if (pieceLength > 0 && pieceLength * 100 != (int)(length * 100))
            {
                activePiece.Value.ScaleMesh(length, pieceLength, type, level);
            }
        }
    }

    /// <summary>
    /// Flips horizontally (along vertical axis) if needed.
    /// </summary>
    public void SetAsRoof()
    {
        this.isRoof = true;
        if (activePiece.HasValue)
        {
            // The flip covers angles strictly between 90 and 180, and from 270 up.
            var flip = this.piece.transform.eulerAngles.z > 90 && this.piece.transform.eulerAngles.z < 180 || this.piece.transform.eulerAngles.z >= 270;
            activePiece.Value.SetAsRoof(flip);
        }
    }

}

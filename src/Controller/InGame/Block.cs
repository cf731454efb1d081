using UnityEngine;

namespace Controller.InGame {
	/// <summary>
	/// One cell of the board that the player fills or empties. It draws up to three layers at its
	/// place on the board: layer1 the empty cell (always there), layer2 the block itself (while
	/// fixed or placed), layer3 the mark of a block the player placed (while placed).
	/// </summary>
	public class Block {
		public Board board;
		public GameObject layer1GameObject;
		public GameObject layer2GameObject;
		public GameObject layer3GameObject;
		public bool IsFixedBlock;
		public bool IsCorrectBlock;
		public bool isAnimating;
		public bool isClearAnimating;
		public bool IsWrongHint;
		public bool IsCorrectHint;
		public bool IsCorrectHintRelated;
		public Block CorrectHintRelatedBlock;
		/// <summary>
		/// Set while the tutorial's reset animation shrinks this block; that animation destroys
		/// layer2 and layer3 itself, so clearing the state then leaves them alone.
		/// </summary>
		public bool InResetTutorial;
		/// <summary>
		/// Fast mode: 1, 2 or 3 for no combo, combo 1 or combo 2 when the player placed it.
		/// </summary>
		public int fastComboLevel;
		/// <summary>
		/// Fast mode: the item type of the round when this cell answers an item, else 0.
		/// </summary>
		public int itemType;

		private bool userActionState;

		public int X {
			get; private set;
		}

		public int Y {
			get; private set;
		}

		public Block(int x, int y, Board board, bool isFixedBlock, bool isCorrectBlock) : this(x, y, board, isFixedBlock, isCorrectBlock, false) {
		}

		/// <param name="isSolveBlock">true for a cell of a solver's answer: it is not on the board and draws nothing</param>
		public Block(int x, int y, Board board, bool isFixedBlock, bool isCorrectBlock, bool isSolveBlock) {
			X = x;
			Y = y;
			this.board = board;
			IsFixedBlock = isFixedBlock;
			IsCorrectBlock = isCorrectBlock;
			if (isSolveBlock)
				return;
			layer1GameObject = NewLayer("Cell" + x + "-" + y, board.SprtBlock, board.VoidColor, 1);
			// A fixed block is drawn as placed from the start, without the placing effect.
			if (IsFixedBlock) {
				layer2GameObject = NewBlockLayer();
			}
		}

		/// <summary>
		/// Whether the player has placed a block here. Placing draws the block with its effect;
		/// clearing lets the block fade out. A fixed block stays drawn either way.
		/// </summary>
		public bool UserActionState {
			get { return userActionState; }
			set {
				if (userActionState == value)
					return;
				userActionState = value;
				if (IsFixedBlock || layer1GameObject == null)
					return;
				if (value) {
					Place();
				} else {
					Remove();
				}
			}
		}

		/// <summary>
		/// Destroys every GameObject this block made, with any shadow still animating.
		/// </summary>
		public void Destroy() {
			if (layer2GameObject) {
				BoxShadowing shadowing = layer2GameObject.GetComponent<BoxShadowing>();
				if (shadowing)
					shadowing.DestroyShadows();
				GameObject.Destroy(layer2GameObject);
			}
			if (layer3GameObject)
				GameObject.Destroy(layer3GameObject);
			if (layer1GameObject)
				GameObject.Destroy(layer1GameObject);
		}

		private void Place() {
			layer2GameObject = NewBlockLayer();
			if (!IsFastMode()) {
				layer3GameObject = NewLayer("Placed" + X + "-" + Y, board.SprtBlock, board.HighlightColor, 3);
				layer3GameObject.GetComponent<SpriteRenderer>().material = board.BlockEffectMaterial;
				layer2GameObject.AddComponent<BoxShadowing>().GetStarted(board.BlockShadow, board.BlockShadowTight, board.BlockColor, board.VoidColor, this);
				return;
			}
			layer2GameObject.AddComponent<BoxShadowingParticle>().GetStarted(this);
			GameObject bubble;
			if (IsCorrectBlock) {
				layer2GameObject.GetComponent<FastComboBlock>().ChangeCombo((ScoreManager.ComboType)(fastComboLevel - 1));
				layer3GameObject = NewEffect(board.shadowParticleEffect);
				switch (fastComboLevel) {
					case 2:
						bubble = board.FastCorrectCombo2;
						break;
					case 3:
						bubble = board.FastCorrectCombo3;
						break;
					default:
						bubble = board.FastCorrectCombo1;
						break;
				}
			} else {
				layer3GameObject = NewEffect(board.shadowParticleEffectWrong);
				bubble = board.FastWrongPrefab;
			}
			board.fastModeBubbles.Add(NewEffect(bubble));
		}

		private void Remove() {
			// The tutorial's reset animation removes the layers itself once they have shrunk.
			if (InResetTutorial)
				return;
			if (layer3GameObject)
				GameObject.Destroy(layer3GameObject);
			if (!layer2GameObject)
				return;
			BoxShadowing shadowing = layer2GameObject.GetComponent<BoxShadowing>();
			if (shadowing) {
				// Fades the block out and destroys it when done.
				shadowing.DestroyBlock();
			} else {
				layer2GameObject.GetComponent<BoxShadowingParticle>().DestroyBlock();
			}
		}

		/// <summary>
		/// The block sprite in the board's colour; in fast mode it also turns with the combo.
		/// </summary>
		private GameObject NewBlockLayer() {
			GameObject layer = NewLayer("Block" + X + "-" + Y, board.SprtBlock, board.BlockColor, 2);
			if (IsFastMode()) {
				FastComboBlock combo = layer.AddComponent<FastComboBlock>();
				combo.blockNormal = board.SprtBlock;
				combo.blockCombo1 = board.SprtBlockCombo1;
				combo.blockCombo2 = board.SprtBlockCombo2;
			}
			return layer;
		}

		private GameObject NewLayer(string name, Sprite sprite, Color color, int sortingOrder) {
			GameObject layer = new GameObject(name);
			// Layer 8 is the board's layer, the one the special camera draws.
			layer.layer = 8;
			layer.transform.parent = board.Transform;
			layer.transform.localPosition = CellPosition();
			SpriteRenderer spriteRenderer = layer.AddComponent<SpriteRenderer>();
			spriteRenderer.sprite = sprite;
			spriteRenderer.color = color;
			spriteRenderer.sortingOrder = sortingOrder;
			return layer;
		}

		private GameObject NewEffect(GameObject prefab) {
			GameObject effect = GameObject.Instantiate(prefab, board.Transform);
			effect.transform.localPosition = CellPosition();
			return effect;
		}

		private Vector3 CellPosition() {
			return new Vector3(board.xLow + X * board.interval, board.yLow + Y * board.interval, 0);
		}

		/// <summary>
		/// Only the fast mode board is given the shadow particle effect, as Board.AdjustCamera tests.
		/// </summary>
		private bool IsFastMode() {
			return board.shadowParticleEffect != null;
		}
	}
}

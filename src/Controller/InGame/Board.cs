using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Controller.MainMenu;
using Controller.InGame.Hint;
using Entities;
using Graphics;
using ModelView;
using Common;

namespace Controller.InGame {
	/// <summary>
	/// Bir level'ın oyun oynandığındaki durumunu temsil eden sınıf. Board verilerini ve onun üzerindeki Block, Mirror listelerini içerir.
	/// Ayrıca aynı durumda üzerlerinde değişiklik yapan ve bu tahtayı yöneten metodları içerir
	/// </summary>
	public class Board {
		/// <summary>
		/// Bu board objesinin gameObject halinin karşılığı
		/// </summary> 
		public GameObject gameObject;
		public Transform Transform;
		private Transform camera;
		
		//Level'a ait bilgiler
		/// <summary>
		/// Bu tahtanın ilgili leveldaki boardX değeri
		/// </summary>
		public int LvlBoardX;
		/// <summary>
		/// Bu tahtanın ilgili leveldaki boardY değeri
		/// </summary>
		public int LvlBoardY;
		/// <summary>
		/// x ekseninde alabileceği en küçük değer
		/// </summary> 
		public float xLow;
		/// <summary>
		/// x ekseninde alabileceği en büyük değer
		/// </summary>
		public float xHigh;	
		/// <summary>
		/// y ekseninde alabileceği en küçük değer
		/// </summary>
		public float yLow;
		/// <summary>
		/// y ekseninde alabileceği en büyük değer
		/// </summary>
		public float yHigh;
		/// <summary>
		/// x ekseninde ayırt edilebilen toplam yüzey, Block'lar ve Mirror'lardan oluşan
		/// </summary>
		public int xPossiblities;
		/// <summary>
		/// y ekseninde ayırt edilebilen toplam yüzey, Block'lar ve Mirror'lardan oluşan
		/// </summary>
		public int yPossiblities;
		/// <summary>
		/// Block ve Mirror'lardan oluşan tüm x,y boyutları matris temsilinde
		/// </summary>
		private int[,] boardNumbers;
		/// <summary>
		/// Tahtayı çözmek için kullanırken hazır ettiğimiz matris
		/// </summary>
		private int[,] boardSolve;
		/// <summary>
		/// Tahtanın kullanıcının şu anki durumundaki temsili
		/// </summary>
		private int[,] userSolve;
		/// <summary>
		/// İlgili matris pozisyonunun boş olduğunu belirlememizi sağlar
		/// </summary>
		private const int empty = 0;
		/// <summary>
		/// İlgili matris pozisyonunda bir Block[] olduğunu belirlememizi sağlar
		/// </summary>
		private const int staticObject = 1;
		/// <summary>
		/// İlgili matris pozisyonunun çözüm için doldurulması gereken bir Block olduğunu belirlememizi sağlar
		/// </summary>
		private const int dynamicObject = 2;
		/// <summary>
		/// İlgili matris pozisyonunda bir Mirror olduğunu belirlememizi sağlar
		/// </summary>
		private const int mirror = 3;
		
		//Block'ların görsellerini tutar
		/// <summary>
		/// Block sprite'ı
		/// </summary>
		public Sprite SprtBlock;
		public Sprite SprtMirror2;
		public Sprite SprtMirror3;
		public Sprite SprtMirror4;
		public Sprite BlockShadow;
		public Sprite BlockShadowTight;
		/// <summary>
		/// boş olan yerlerin renk tonunu boyar
		/// </summary>
		public Color VoidColor;
		public GameObject MirrorPrefab;
		public Color HighlightColor;
		public Color BlockColor;
		public Material BlockEffectMaterial;
		public GameObject FastCorrectCombo1;
		public GameObject FastCorrectCombo2;
		public GameObject FastCorrectCombo3;
		public GameObject FastWrongPrefab;
		/// <summary>
		/// Bu fast mod interaction belirlenmiş comboları'da atlatarak doğru yapılan interactionlarda gösterilir
		/// </summary>
		public Sprite SprtBlockCombo1;
		public Sprite SprtBlockCombo2;
		
		//Verileri tutan listeler ve referanslar
		/// <summary>
		/// Bu boarda ait Level objesi
		/// </summary>
		public Level level;
		/// <summary>
		/// Level'a ait Block'ların listesi
		/// </summary>
		public List<Block> BlockList;
		/// <summary>
		/// Level'a ait Mirror'lrın listesi
		/// </summary>
		public List<Mirror> MirrorList;

		//Board dışındaki arkaplanalr için transformlar
		private Transform bgLayer1;
		private Transform bgLayer2;
		private Transform bgLayer3; 
		private Transform bgLayer4;
		private Transform bgFast;
		private Transform specialCamera;
		public GameObject shadowParticleEffect;
		public GameObject shadowParticleEffectWrong;
		
		//Block'ların interval değeri
		/// <summary>
		/// Block'ların interval değeri
		/// </summary>
		public float interval = 4f;

        public List<GameObject> fastModeBubbles = new List<GameObject>();

        /// <summary>
        /// Bu levelda oynanabilir Block'ların sayısı
        /// </summary>
        public int CorrectBlockCount;
		/// <summary>
		/// Eğer fast mod ise aktif olarak hangi comboda olduğu
		/// </summary>
		public ScoreManager.ComboType ComboType;

		/// <summary>
		/// Board ilgili değerlere göre boardParent'in içine başlatılır.
		/// </summary>
		/// <param name="boardParent">Bu boardun oluşturulacağı parent</param>
		/// <param name="mirrorPrefab">Mirror'ların prefabı</param>
		public Board(Transform boardParent, GameObject mirrorPrefab,
					Transform bgLayer1,Transform bgLayer2,
					Transform bgLayer3,Transform bgLayer4,Transform bgFast,
					Transform specialCamera,
					GameObject shadowParticleEffect, GameObject shadowParticleEffectWrong, GameObject fastCorrectCombo1,
                    GameObject fastCorrectCombo2, GameObject fastCorrectCombo3,
                    GameObject fastWrongPrefab)
        {
			MirrorPrefab = mirrorPrefab;

			gameObject = new GameObject("Board");
			Transform = gameObject.transform;
			Transform.position = new Vector3(0,0,0);
			gameObject.transform.parent = boardParent;
			
			// The main camera is captured once, when the board is constructed.
			camera = Common.Utility.Get_CameraMain().gameObject.transform;

			this.bgLayer1 = bgLayer1;
			this.bgLayer2 = bgLayer2;
			this.bgLayer3 = bgLayer3;
			this.bgLayer4 = bgLayer4;
			this.bgFast = bgFast;
			this.specialCamera = specialCamera;
			this.shadowParticleEffect = shadowParticleEffect;
			this.shadowParticleEffectWrong = shadowParticleEffectWrong;

            FastCorrectCombo1 = fastCorrectCombo1;
            FastCorrectCombo2 = fastCorrectCombo2;
            FastCorrectCombo3 = fastCorrectCombo3;
			FastWrongPrefab = fastWrongPrefab;

			BlockList = new List<Block>();
			MirrorList = new List<Mirror>();
		}

		/// <summary>
		/// Eski tahtadaki spriteları değiştirerek yeni bir tahta yaratır.
		/// </summary>
		/// <param name="level"></param>
		/// <param name="sprtBlock"></param>
		/// <param name="sprtMirror2"></param>
		/// <param name="sprtMirror3"></param>
		/// <param name="sprtMirror4"></param>
		/// <param name="highlightColor"></param>
		/// <param name="voidColor"></param>
		public void SetNewLevel(Level level, Sprite sprtBlock, Sprite sprtMirror2, Sprite sprtMirror3, Sprite sprtMirror4, Color highlightColor, Color blockColor, Material blockEffectMaterial, Sprite blockShadow, Sprite blockShadowTight, Color voidColor, Sprite sprtBlockCombo1, Sprite sprtBlockCombo2) {
			this.level = level;
			SprtBlock = sprtBlock;
			SprtMirror2 = sprtMirror2;
			SprtMirror3 = sprtMirror3;
			SprtMirror4 = sprtMirror4;
			BlockShadow = blockShadow;
			BlockShadowTight = blockShadowTight;
			VoidColor = voidColor;
			HighlightColor = highlightColor;
			BlockColor = blockColor;
			BlockEffectMaterial = blockEffectMaterial;
			SprtBlockCombo1 = sprtBlockCombo1;
			SprtBlockCombo2 = sprtBlockCombo2;

			// The order matters. The bounds must exist before blocks are laid out and the camera
			// is placed. Mirrors must exist before FindCorrectBlocks raycasts for them, and
			// later-step mirrors must be hidden first so they are not counted.
			SetBoardParameters(level.BoardX, level.BoardY);

			AdjustCamera();

			GenerateBlocks(level);
			
			GenerateMirrors(level);
			foreach(Mirror m in MirrorList.Where(m=>m.Step!=1)) {
				m.gameObject.SetActive(false);
			}
			FindCorrectBlocks();

			// This counts the cells that must be filled in the first step only. SetPlevelStep does
			// not update it.
			CorrectBlockCount = BlockList.Where(b => b.IsCorrectBlock).Count();
		}

		public void ChangeBlockColor(Color blockColor) {
			BlockColor = blockColor;

			for (int i = 0; i < BlockList.Count; i++) {
				// Blocks without a second layer are skipped, and only fixed and correct blocks are
				// recoloured.
				if(BlockList[i].layer2GameObject != null)
				if (BlockList[i].IsFixedBlock || BlockList[i].IsCorrectBlock) {
					BlockList[i].layer2GameObject.GetComponent<SpriteRenderer>().color = blockColor;
				}
			}
		}

		public void ChangeBlockCombo(ScoreManager.ComboType comboType) {
			ComboType = comboType;

			for (int i = 0; i < BlockList.Count; i++) {
				if (BlockList[i].layer2GameObject != null)
					if (BlockList[i].IsFixedBlock || BlockList[i].IsCorrectBlock) {
						// This assumes the second layer carries a FastComboBlock component.
						// GetComponent returns null otherwise, and the call then throws.
						BlockList[i].layer2GameObject.GetComponent<FastComboBlock>().ChangeCombo(comboType);
					}
			}
		}

		/// <summary>
		/// Eğer bu level'in steps'i varsa, girilen adımındaki Mirror'ları açık tutar, diğerlerini gizler
		/// </summary>
		/// <param name="step"></param>
		public void SetPlevelStep(int step) {
			if (!level.IsPLevel)
				return;
			if (step > level.StepsMirrorCount.Count)
				return;
			// Blocks the player placed in the previous step become fixed. This lets them act as
			// sources for the next step's mirrors, and stops them from counting as still to be
			// placed.
			foreach (Block block in BlockList.Where(b => b.UserActionState)) {
				block.IsFixedBlock = true;
				block.IsCorrectBlock = false;
				block.UserActionState = false;
			}
			foreach (Mirror mirror in MirrorList) {
				if (mirror.Step == step) {
					mirror.gameObject.SetActive(true);
				} else {
					mirror.gameObject.SetActive(false);
				}
			}
			// This must run after the mirror activation above, because FindCorrectBlocks detects
			// mirrors by raycast and only sees active ones.
			FindCorrectBlocks();
		}

		/// <summary>
		/// Tıklama yapılan noktanın bu board içerisinde olup olmadığını bulur
		/// </summary>
		/// <param name="clickPosition"></param>
		/// <returns></returns>
		public bool HasBoardClicked(Vector2 clickPosition) {
			// A margin of one interval on each side lets taps just outside the outer block centres
			// still hit the board.
			return ((clickPosition.x > xLow-interval && clickPosition.x < xHigh+interval)
					&& (clickPosition.y > yLow-interval && clickPosition.y < yHigh+interval));
		}

		/// <summary>
		/// Tıklama yapılan pozisyona göre hangi Block'un tıklandığını bulur
		/// </summary>
		/// <param name="clickPosition"></param>
		/// <returns></returns>
		public Block GetClickedBlock(Vector2 clickPosition) {
			// Only even indices are tried, so the result is always a block cell and never a mirror
			// slot. With no candidate closer than 1000, First throws.
			int selectedI = 1000, selectedJ = 1000;
			float nearest = 1000;
			Vector2 blockPosition = new Vector2();
			for (int i = 0; i < xPossiblities; i = i + 2) {
				for (int j = 0; j < yPossiblities; j = j + 2) {
					blockPosition.x = xLow + i * interval;
					blockPosition.y = yLow + j * interval;
					float dist = Vector2.Distance(clickPosition, blockPosition);
					if (dist < nearest) {
						selectedI = i; selectedJ = j;
						nearest = dist;
					}
				}
			}
			return BlockList.First(b => b.X == selectedI && b.Y == selectedJ);
		}

		/// <summary>
		/// Kullanıcı bu levelı bitirmiş mi kontrolü yapar
		/// </summary>
		/// <returns></returns>
		public bool IsWin() {
			bool win = true;
			// This is true when no correct blocks exist, so a board with nothing to fill counts as
			// won at once.
			if (BlockList.Any(b => b.IsCorrectBlock && !b.UserActionState)) {
				win = false;
			}
			return win;
		}

		/// <summary>
		/// Bu boarda ait parçaları destroy eder
		/// </summary>
		public void Clear() {
			// The objects are destroyed but the lists are kept. GenerateBlocks and GenerateMirrors
			// destroy and clear their lists again before refilling.
			if (BlockList.Count > 0) {
				foreach(Block block in BlockList) {
					block.Destroy();
				}
			}
			if (MirrorList.Count > 0) {
				foreach(Mirror mirror in MirrorList) {
					mirror.Destroy();
				}
			}
		}

		/// <summary>
		/// Hint için gerekli verileri bulur
		/// </summary>
		/// <returns></returns>
		public CorrectHint FindCorrectHintParams() {
			int NotPlacedBlockI = 0, NotPlacedBlockJ = 0, PlacedBlockI = 0, PlacedBlockJ = 0, MirrorI = 0, MirrorJ = 0;
			// Every match overwrites the previous one, so the last match in scan order wins. If
			// nothing matches, the indices stay at 0 and the result describes cell (0,0).
			for (int i = 0; i < xPossiblities; i++) {
				for (int j = 0; j < yPossiblities; j++) {
					if (boardSolve[i, j] == dynamicObject &&
						!BlockList.First(b => b.X == i && b.Y == j).UserActionState) {
						for (int k = 0; k < xPossiblities; k++) {
							if (boardSolve[k, j] == mirror && (k - (i - k) >= 0 && k - (i - k) < xPossiblities)) {
								if (BlockList.First(b => b.X == (k - (i - k)) && b.Y == j).UserActionState
								|| BlockList.First(b => b.X == (k - (i - k)) && b.Y == j).IsFixedBlock) {
									NotPlacedBlockI = i; NotPlacedBlockJ = j;
									PlacedBlockI = (k - (i - k));
									PlacedBlockJ = j;
									MirrorI = k;
									MirrorJ = j;
								}
							}
						}
						for (int k = 0; k < yPossiblities; k++) {
							if (boardSolve[i, k] == mirror && (k - (j - k) >= 0 && k - (j - k) < yPossiblities)) {
								if (BlockList.First(b => b.X == i && b.Y == (k - (j - k))).UserActionState
								|| BlockList.First(b => b.X == i && b.Y == (k - (j - k))).IsFixedBlock) {
									NotPlacedBlockI = i; NotPlacedBlockJ = j;
									PlacedBlockI = i;
									PlacedBlockJ = (k - (j - k));
									MirrorI = i;
									MirrorJ = k;
								}
							}
						}
					}
				}
			}
			CorrectHint result = new CorrectHint();
			result.NotPlacedBlock = BlockList.First(b => b.X == NotPlacedBlockI && b.Y == NotPlacedBlockJ);
			// When the chosen target already shows a hint, no new hint is given.
			if (result.NotPlacedBlock.IsCorrectHint)
				return null;
			result.PlacedBlock = BlockList.First(b => b.X == PlacedBlockI && b.Y == PlacedBlockJ);
			// Find returns null when no active mirror sits at that position. This includes the
			// case where nothing matched.
			result.Mirror = MirrorList.Find(b => (b.X==MirrorI && b.Y==MirrorJ) && b.gameObject.activeSelf);
			return result;
		}

		/// <summary>
		/// Hint için gerekli verileri bulur. Birden fazla hint durumu olduğu zaman hepsi
		/// </summary>
		/// <returns></returns>
		public List<CorrectHint> FindAllCorrectHintParams() {
			// This uses the same scan as FindCorrectHintParams, but keeps every match whose target
			// is not already hinted. The same target can appear more than once, once for each
			// mirror that pairs it with a placed or fixed block.
			List<CorrectHint> results = new List<CorrectHint>();
			int NotPlacedBlockI = 0, NotPlacedBlockJ = 0, PlacedBlockI = 0, PlacedBlockJ = 0, MirrorI = 0, MirrorJ = 0;
			for (int i = 0; i < xPossiblities; i++) {
				for (int j = 0; j < yPossiblities; j++) {
					if (boardSolve[i, j] == dynamicObject &&
						!BlockList.First(b => b.X == i && b.Y == j).UserActionState) {
						for (int k = 0; k < xPossiblities; k++) {
							if (boardSolve[k, j] == mirror && (k - (i - k) >= 0 && k - (i - k) < xPossiblities)) {
								if (BlockList.First(b => b.X == (k - (i - k)) && b.Y == j).UserActionState
								|| BlockList.First(b => b.X == (k - (i - k)) && b.Y == j).IsFixedBlock) {
									NotPlacedBlockI = i; NotPlacedBlockJ = j;
									PlacedBlockI = (k - (i - k));
									PlacedBlockJ = j;
									MirrorI = k;
									MirrorJ = j;

									Block tempNotPlaced = BlockList.First(b => b.X == NotPlacedBlockI && b.Y == NotPlacedBlockJ);
									if(!tempNotPlaced.IsCorrectHint) {
										CorrectHint tempResult = new CorrectHint();
										tempResult.NotPlacedBlock = tempNotPlaced;
										tempResult.PlacedBlock = BlockList.First(b => b.X == PlacedBlockI && b.Y == PlacedBlockJ);
										tempResult.Mirror = MirrorList.Find(b => (b.X == MirrorI && b.Y == MirrorJ) && b.gameObject.activeSelf);
										results.Add(tempResult);
									}
								}
							}
						}
						for (int k = 0; k < yPossiblities; k++) {
							if (boardSolve[i, k] == mirror && (k - (j - k) >= 0 && k - (j - k) < yPossiblities)) {
								if (BlockList.First(b => b.X == i && b.Y == (k - (j - k))).UserActionState
								|| BlockList.First(b => b.X == i && b.Y == (k - (j - k))).IsFixedBlock) {
									NotPlacedBlockI = i; NotPlacedBlockJ = j;
									PlacedBlockI = i;
									PlacedBlockJ = (k - (j - k));
									MirrorI = i;
									MirrorJ = k;

									Block tempNotPlaced = BlockList.First(b => b.X == NotPlacedBlockI && b.Y == NotPlacedBlockJ);
									if (!tempNotPlaced.IsCorrectHint) {
										CorrectHint tempResult = new CorrectHint();
										tempResult.NotPlacedBlock = tempNotPlaced;
										tempResult.PlacedBlock = BlockList.First(b => b.X == PlacedBlockI && b.Y == PlacedBlockJ);
										tempResult.Mirror = MirrorList.Find(b => (b.X == MirrorI && b.Y == MirrorJ) && b.gameObject.activeSelf);
										results.Add(tempResult);
									}
								}
							}
						}
					}
				}
			}
			return results;
		}

		/// <summary>
		/// BlockListteki thisBlock'un çözmesi için gerekli step'i bulur. Bu step'e aktif edilebilen bütün Block'ları döndürür.
		/// </summary>
		/// <param name="thisBlock"></param>
		/// <returns></returns>
		public List<Block> SolveThisBlock(Block thisBlock) {
			int i = thisBlock.X;
			int j = thisBlock.Y;
			List<Block> solveBlocks = new List<Block>();
			// A cell counts as a source if it is anything other than empty. The returned Blocks
			// are new objects built at the reflected cells and are not taken from BlockList.
			if (boardSolve[i, j] != empty) {
				for (int k = 0; k < xPossiblities; k++) {
					if (boardSolve[k, j] == mirror && (k - (i - k) >= 0 && k - (i - k) < xPossiblities)) {
						if (boardSolve[(k - (i - k)), j] == dynamicObject) {
							solveBlocks.Add(new Block((k - (i - k)), j, this, false, true, true));
						}
					}
				}
				for (int k = 0; k < yPossiblities; k++) {
					if (boardSolve[i, k] == mirror && (k - (j - k) >= 0 && k - (j - k) < yPossiblities)) {
						if (boardSolve[i, (k - (j - k))] == dynamicObject) {
							solveBlocks.Add(new Block(i, (k - (j - k)), this, false, true, true));
						}
					}
				}
			}
			return solveBlocks;
		}

		/// <summary>
		/// Bu boarda ait doğru olan blockları bulan algoritma
		/// </summary>
		private void FindCorrectBlocks() {
			boardNumbers = new int[xPossiblities, yPossiblities];
			boardSolve = new int[xPossiblities, yPossiblities];
			for (int i = 0; i < xPossiblities; i++) {
				for (int j = 0; j < yPossiblities; j++) {
					boardNumbers[i, j] = empty;
				}
			}
			foreach (Block block in BlockList.Where(b => b.IsFixedBlock)) {
				boardNumbers[block.X, block.Y] = staticObject;
			}
			// The mirror slots are only the mixed positions (odd x with even y, or even x with odd
			// y). Corner positions where both indices are odd are never probed. A zero-direction
			// ray tests the single point, so only colliders overlapping that spot count. Mirrors
			// whose GameObject is inactive are not found, which limits the solution to the mirrors
			// of the current step.
			for (int i = 0; i < xPossiblities; i++) {
				for (int j = 0; j < yPossiblities; j++) {
					if ((j % 2 == 0) && (i % 2 == 1)) {
						RaycastHit2D hit = Physics2D.Raycast((new Vector3(Transform.position.x + xLow + i * interval, Transform.position.y + yLow + j * interval, 0)), Vector2.zero);
						// This relies on Mirror setting the "mirror" tag. Any other collider at a
						// mirror slot is ignored.
						if (hit && hit.collider.gameObject.tag == "mirror") {
							boardNumbers[i, j] = mirror;
						}
					} else if ((j % 2 == 1) && (i % 2 == 0)) {
						RaycastHit2D hit = Physics2D.Raycast((new Vector3(Transform.position.x + xLow + i * interval, Transform.position.y + yLow + j * interval, 0)), Vector2.zero);
						if (hit && hit.collider.gameObject.tag == "mirror") {
							boardNumbers[i, j] = mirror;
						}
					}
				}
			}
			for (int i = 0; i < xPossiblities; i++) {
				for (int j = 0; j < yPossiblities; j++) {
					boardSolve[i, j] = boardNumbers[i, j];
				}
			}
			for (int j = 0; j < LvlBoardY; j++) {
				for (int i = 0; i < LvlBoardX; i++) {
					// The first argument indexes the x dimension, which has 2*LvlBoardY - 1
					// positions. That is why the row counter j, bounded by LvlBoardY, is doubled
					// into it. Every cell that is non-empty at this point is a seed, including
					// cells marked dynamic by earlier calls.
					SolveSymmetry(j * 2, i * 2);//göz göz bilinlemesidir				
				}
			}
			for (int i = 0; i < xPossiblities; i++) {
				for (int j = 0; j < yPossiblities; j++) {
					// Cells are only ever set to true here. Clearing flags from an earlier step is
					// left to the caller, as SetPlevelStep does for user-placed blocks.
					if (boardSolve[i, j] == dynamicObject) {
						BlockList.Find(b => b.X == i && b.Y == j).IsCorrectBlock = true;
					}
				}
			}
		}

		/// <summary>
		/// İlgili pozisyondaki parçanın çözülmesi için gerekli olan boardSolve pozisyonlarını doldurur
		/// </summary>
		/// <param name="i"></param>
		/// <param name="j"></param>
		private void SolveSymmetry(int i, int j) {
			if (boardSolve[i, j] != empty) {
				for (int k = 0; k < xPossiblities; k++) {
					// 2k - i is the reflection of i across a mirror at k. For example, a block at
					// 0 with a mirror at 1 maps to 2, and a block at 4 with a mirror at 1 maps to
					// -2, which the range check rejects.
					if (boardSolve[k, j] == mirror && (k - (i - k) >= 0 && k - (i - k) < xPossiblities)) {
						// Only empty cells are marked, and each one is marked before the recursive
						// call. So every cell recurses at most once, and a cycle of mirrors cannot
						// loop forever. Fixed blocks and mirrors are never overwritten.
						if (boardSolve[(k - (i - k)), j] == empty) {
							boardSolve[(k - (i - k)), j] = dynamicObject;
							SolveSymmetry((k - (i - k)), j);
						}
					}
				}
				for (int k = 0; k < yPossiblities; k++) {
					if (boardSolve[i, k] == mirror && (k - (j - k) >= 0 && k - (j - k) < yPossiblities)) {
						if (boardSolve[i, (k - (j - k))] == empty) {
							boardSolve[i, (k - (j - k))] = dynamicObject;
							SolveSymmetry(i, (k - (j - k)));
						}
					}
				}
			}
		}

		/// <summary>
		/// Bu boarda Mirror'ları oluşturur
		/// </summary>
		/// <param name="level"></param>
		private void GenerateMirrors(Level level) {
			foreach (Mirror m in MirrorList) {
				m.Destroy();
			}
			MirrorList.Clear();
			if (level.StepsMirrorCount.Count == 0)
				return;
			int StepNumberIndex = 0;
			int StepNumber = level.StepsMirrorCount[StepNumberIndex];
			// Mirrors are assigned to steps in list order by the counts in StepsMirrorCount. For
			// example, [2, 3] puts mirrors 0 to 1 in step 1 and mirrors 2 to 4 in step 2. If
			// MirrorPositions holds more mirrors than the counts add up to, the index runs past
			// the end of StepsMirrorCount and throws. A single entry puts every mirror in step 1.
			int stepIndex = 0;
			for (int i = 0; i < level.MirrorPositions.Count; i++) {
				if (level.StepsMirrorCount.Count == 1) {
					StepNumberIndex = 0;
				} else {
					if (stepIndex >= StepNumber) {
						StepNumberIndex += 1;
						stepIndex = 0;
						StepNumber = level.StepsMirrorCount[StepNumberIndex];
					}
				}
				Sprite sprite;
				switch (level.MirrorSizes[i]) {
					case 2:
						sprite = SprtMirror2;
						break;
					case 3:
						sprite = SprtMirror3;
						break;
					case 4:
						sprite = SprtMirror4;
						break;
					default:
						sprite = SprtMirror2;
						break;
				}
				// Steps are numbered from 1, which matches the Step != 1 filter in SetNewLevel and
				// the argument to SetPlevelStep.
				Mirror mirror = new Mirror((int)level.MirrorPositions[i].x, (int)level.MirrorPositions[i].y, level.MirrorSizes[i], level.MirrorRotations[i], StepNumberIndex + 1, sprite, MirrorPrefab, this.Transform);
				MirrorList.Add(mirror);
				stepIndex++;
			}
		}

		/// <summary>
		/// Bu boarda Block'ları oluşturur
		/// </summary>
		/// <param name="level"></param>
		private void GenerateBlocks(Level level) {
			bool isFixedBlock = false;
			bool isCorrectBlock = false;
            foreach (Block block in BlockList) {
				block.Destroy();
			}
			BlockList.Clear();
			// Blocks are created only at even positions. A cell is fixed when the level lists its
			// exact board index, so BlockPositions is in the same doubled coordinates.
			for (int i = 0; i < xPossiblities; i = i + 2) {
				for (int j = 0; j < yPossiblities; j = j + 2) {
					isFixedBlock = false;
					isCorrectBlock = false;
					if(level.BlockPositions.Any(b=>b.x == i && b.y == j)) {
						isFixedBlock = true;
					}
					Block block = new Block(i, j, this, isFixedBlock, isCorrectBlock);
					BlockList.Add(block);
				}
			}
		}

		/// <summary>
		/// Kameranın bu level'da kullanabileceği x,y minimum maximum değerlerini yapılandırır
		/// </summary>
		/// <param name="lvlBoardX"></param>
		/// <param name="lvlBoardY"></param>
        private void SetBoardParameters(int lvlBoardX, int lvlBoardY) {
			LvlBoardX = lvlBoardX;
			LvlBoardY = lvlBoardY;
			// Columns and rows alternate between block cells (even index) and mirror slots (odd
			// index), so a side of n cells gives 2n - 1 positions. For example, LvlBoardY = 3
			// gives xPossiblities = 5: blocks sit at 0, 2 and 4, and mirrors at 1 and 3. X is
			// sized from LvlBoardY and Y from LvlBoardX, and SolveSymmetry's callers rely on this
			// same pairing.
			xPossiblities = 2*lvlBoardY - 1;
			yPossiblities = 2*lvlBoardX - 1;
			// The bounds for an even side are symmetric, and an odd side is shifted up by one
			// interval. With interval 4: a side of 4 gives -12 to 12 (7 positions), and a side of
			// 3 gives -4 to 12 (5 positions) with its centre at 4. AdjustCamera uses that same 4
			// for odd sides.
			if (lvlBoardX % 2 == 0) {
				yLow = - (lvlBoardX - 1) * interval;
				yHigh = (lvlBoardX - 1) * interval;
			} else {
				yLow = -(lvlBoardX-2)*interval;
				yHigh = lvlBoardX * interval;
			}
			if (lvlBoardY % 2 == 0) {
				xLow = -(lvlBoardY - 1) * interval;
				xHigh = (lvlBoardY - 1) * interval;
			} else {
				xLow = -(lvlBoardY - 2) * interval;
				xHigh = lvlBoardY * interval;
			}
		}

		/// <summary>
		/// Kameranın merkez noktasını bu boarda göre konumlandırır
		/// </summary>
		private void AdjustCamera() {
			bool specialCameraActive = specialCamera.gameObject.activeSelf;
			// The centre for each axis follows the bounds in SetBoardParameters: 0 for an even
			// side and 4 (one interval) for an odd side. The x axis follows LvlBoardY because of
			// the swapped sizing.
			if (LvlBoardX % 2 == 0) {
				//çift
				if (specialCameraActive) {
					specialCamera.position = new Vector3(specialCamera.position.x, 0, specialCamera.position.z);
				}
				camera.position = new Vector3(camera.position.x, 0, camera.position.z);
				bgLayer1.position = new Vector3(bgLayer1.position.x, 0, bgLayer1.position.z);
				bgLayer2.position = new Vector3(bgLayer2.position.x, 0, bgLayer2.position.z);
				bgLayer3.position = new Vector3(bgLayer3.position.x, 0, bgLayer3.position.z);
				bgLayer4.position = new Vector3(bgLayer4.position.x, 0, bgLayer4.position.z);
			} else {
				//tek
				if (specialCameraActive) {
					specialCamera.position = new Vector3(specialCamera.position.x, 4f, specialCamera.position.z);
				}
				camera.position = new Vector3(camera.position.x, 4f, camera.position.z);
				bgLayer1.position = new Vector3(bgLayer1.position.x, 4f, bgLayer1.position.z);
				bgLayer2.position = new Vector3(bgLayer2.position.x, 4f, bgLayer2.position.z);
				bgLayer3.position = new Vector3(bgLayer3.position.x, 4f, bgLayer3.position.z);
				bgLayer4.position = new Vector3(bgLayer4.position.x, 4f, bgLayer4.position.z);
			}
			if (LvlBoardY % 2 == 0) {
				//çift
				if (specialCameraActive) {
					specialCamera.position = new Vector3(0, specialCamera.position.y, specialCamera.position.z);
				}
				camera.position = new Vector3(0, camera.position.y, camera.position.z);
				bgLayer1.position = new Vector3(0, bgLayer1.position.y, bgLayer1.position.z);
				bgLayer2.position = new Vector3(0, bgLayer2.position.y, bgLayer2.position.z);
				bgLayer3.position = new Vector3(0, bgLayer3.position.y, bgLayer3.position.z);
				bgLayer4.position = new Vector3(0, bgLayer4.position.y, bgLayer4.position.z);
			} else {
				//tek
				if (specialCameraActive) {
					specialCamera.position = new Vector3(4f, specialCamera.position.y, specialCamera.position.z);
				}
				camera.position = new Vector3(4f, camera.position.y, camera.position.z);
				bgLayer1.position = new Vector3(4f, bgLayer1.position.y, bgLayer1.position.z);
				bgLayer2.position = new Vector3(4f, bgLayer2.position.y, bgLayer2.position.z);
				bgLayer3.position = new Vector3(4f, bgLayer3.position.y, bgLayer3.position.z);
				bgLayer4.position = new Vector3(4f, bgLayer4.position.y, bgLayer4.position.z);
			}
			// This block runs last and overrides the y set above. Whenever shadowParticleEffect is
			// present, the main camera and every background layer end up at y = 5 whatever the
			// board parity, and bgFast is only moved here.
			if(shadowParticleEffect != null) {
				if (specialCameraActive) {
					specialCamera.position = new Vector3(specialCamera.position.x, 0, specialCamera.position.z);
				}
				camera.position = new Vector3(camera.position.x, 5f, camera.position.z);
				bgFast.position = new Vector3(bgFast.position.x, 5f, bgFast.position.z);
				bgLayer1.position = new Vector3(bgLayer1.position.x, 5f, bgLayer1.position.z);
				bgLayer2.position = new Vector3(bgLayer2.position.x, 5f, bgLayer2.position.z);
				bgLayer3.position = new Vector3(bgLayer3.position.x, 5f, bgLayer3.position.z);
				bgLayer4.position = new Vector3(bgLayer4.position.x, 5f, bgLayer4.position.z);
			}
		}

	}

	/// <summary>
	/// Board'un kontrol ettiği oyun içerisindeki en aktif parça. Bunlar Block'ların üzerine yerleştirilerek çözülür.
	/// Mirror hakkında bilgiler, köşegenlerin açısı ve x,y poziyonları
	/// </summary>
	public class Mirror {
		// Mirrorun game objesidir
		public GameObject gameObject;
		public SpriteRenderer spriteRenderer;
		public int Length;
		public bool IsRotate;
		public int Step;

		public int X {
			get; private set;
		}

		public int Y {
			get; private set;
		}

		public Mirror(int x, int y, int length, bool isRotate, int step, Sprite sprite, GameObject mirrorPrefab, Transform board) {
			gameObject = GameObject.Instantiate(mirrorPrefab,board);
			gameObject.layer = 8;
			this.X = x;
			this.Y = y;
			spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
			spriteRenderer.sortingOrder = 6;
			spriteRenderer.sprite = sprite;
			// Only the alpha is forced to 1, and the tint keeps its RGB.
			spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1);
			// FindCorrectBlocks identifies mirrors by this tag.
			gameObject.tag = "mirror";
			gameObject.transform.localPosition = new Vector2(x, y);
			if (isRotate) {
				gameObject.transform.Rotate(new Vector3(0, 0, 1), 90);
			}
			// The collider is added after the sprite is set, so Unity sizes the BoxCollider2D to
			// the sprite bounds. The rotation above was applied first, so it also covers the
			// rotated extent that the raycasts probe.
			gameObject.AddComponent<BoxCollider2D>();
			// This assumes the prefab carries a MirrorShade component. Lengths other than 2, 3 or
			// 4 leave its values untouched, while GenerateMirrors falls back to the size-2 sprite
			// for them.
			switch (length) {
				case 2:
					gameObject.GetComponent<MirrorShade>().startY = 7.5f;
					gameObject.GetComponent<MirrorShade>().endY = -7.5f;
					break;
				case 3:
					gameObject.GetComponent<MirrorShade>().startY = 10.7f;
					gameObject.GetComponent<MirrorShade>().endY = -10.7f;
					break;
				case 4:
					gameObject.GetComponent<MirrorShade>().startY = 15.5f;
					gameObject.GetComponent<MirrorShade>().endY = -15.5f;
					break;
			}
			Step = step;
		}

		public void Destroy() {
			GameObject.Destroy(this.gameObject);
		}
	}
}

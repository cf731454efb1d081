using Common;
using Controller;
using DataStoredOnDevice;
using Entities;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One world button on the selection strip. Update runs two independent sequences: the progress-bar
/// animation and the unlock animation.
/// </summary>
public class WorldUI : MonoBehaviour 
{
	//Svijet na gumbu
	private GameObject worldUIGO;
	public Image worldBtnImgPlay;
	public Image worldBtnImgLock;
	private Text worldNameText;
	private Text worldProgressText;
	private Image progressLineTop;
	private Image progressLineDown;
	public Text worldPercentText;
	public GameObject worldPreview;
	private Text worldContinueText;

	//informacije o svijetu
	private int worldID;
	private int worldProgress;		//informacija o progresu svijeta
	private float exWorldProgress;   //informacija o prethodnom progresu svijeta
	private float deltaWorldProgress;   //razlika progressa

	//parametri za animaciju progressa svijeta
	private bool progressAnimation;
	private int percentAnimationPhase;
	private float fillAmountOfBars;
	private float distBetweenWorlds = 1300f;
	private bool isWorldChanging;
	private bool isUnlockNextWorld;

	//prethodni svijet
	private string worldName;
	private AnimationController animationController;

	//unlock potrebni parametri
	private UnlockWorldsNew unlockWorld;
	//fadeing
	float alpha;

    /// <summary>
    /// The child indexes 2 to 10 must match the prefab's child order. Each world sits 1300 units
    /// right of the previous one, so world 3 is placed at x = 2600.
    /// </summary>
    public void InstantiateThisWorld(int worldID, string name, AnimationController _animationController, string worldName)
	{
		animationController = _animationController;

		//instaciranje svih potrebnih varijabli 
		worldUIGO = transform.gameObject;
		this.worldName = worldName;
		worldUIGO.name = name;
		this.worldID = worldID;
		//postavljanje na odgovarajuce mjesto
		worldUIGO.GetComponent<RectTransform>().localPosition = new Vector3((this.worldID - 1) * distBetweenWorlds, 0, 0);
		worldNameText = worldUIGO.GetComponent<RectTransform>().GetChild(2).GetComponent<Text>();
		worldBtnImgPlay = worldUIGO.GetComponent<RectTransform>().GetChild(3).GetComponent<Image>();
		worldBtnImgLock = worldUIGO.GetComponent<RectTransform>().GetChild(4).GetComponent<Image>();
		worldProgressText = worldUIGO.GetComponent<RectTransform>().GetChild(5).GetComponent<Text>();
		progressLineTop = worldUIGO.GetComponent<RectTransform>().GetChild(6).GetComponent<Image>();
		progressLineDown = worldUIGO.GetComponent<RectTransform>().GetChild(7).GetComponent<Image>();
		worldPercentText = worldUIGO.GetComponent<RectTransform>().GetChild(8).GetComponent<Text>();
		worldPreview = worldUIGO.GetComponent<RectTransform>().GetChild(9).gameObject;
		worldContinueText = worldUIGO.GetComponent<RectTransform>().GetChild(10).GetComponent<Text>();

		//podesi svijet prema informacijama o progressu svijeta
		RefreshThisWorldView();
	}

	//updejt pojedinog svijeta -> animacija kojom se progress bari (stapici) iskazuju
	private void Update()
	{
		// Frames with a delta of 0.1 s or more are skipped entirely, so after a hitch the
		// animation pauses instead of jumping ahead.
		if (progressAnimation && Time.deltaTime < 0.1f)
		{
			//bitno je da je djelta time manji od 1 jer ako se animacija laguje, za vrijeme lagovanja stapici ne popunjavaju se

			//podesavanje bara progressa postotci
			if (fillAmountOfBars < ((worldProgress - 1) / 100f))
			{
				// The bars fill at 0.1 per second toward (worldProgress - 1) / 100. A stored 51
				// gives a target of 0.5, which takes 5 s from empty. The last step can pass the
				// target by up to one frame's increment.
				fillAmountOfBars += (Time.deltaTime / 10);
				progressLineTop.fillAmount = fillAmountOfBars;
				progressLineDown.fillAmount = fillAmountOfBars;
			}

			//podesi fadeout postotka ako je faza 1
			if (percentAnimationPhase == 1)
			{
				//podesavanje progressText-a
				worldProgressText.color = new Vector4(worldProgressText.color.r, worldProgressText.color.g, worldProgressText.color.b, worldProgressText.color.a - Time.deltaTime * 2f);

				if (worldProgressText.color.a <= 0)
				{
					//sakrij taj gamobjekt i pokreni fazu 2
					percentAnimationPhase = 2;
					alpha = 0; //postavi alpha parametar za provjeru vremena kasnije u fazi 3

					//sakrij 
					worldProgressText.gameObject.SetActive(false);
				}
			}

			//u fazi toga cekanja od 0.5 sec se samo pocekaju ako je level rijeseno
			if (percentAnimationPhase == 2)
			{
				// alpha is reused here as a timer. At 2 per second it reaches 1 after 0.5 s.
				alpha += Time.deltaTime * 2;
				if (alpha >= 1f)
				{
					//kad se dostigne stolicko vrijeme pokreni zadnju fazu
					percentAnimationPhase = 3;
				}
			}

			//faza napod upute
			if (percentAnimationPhase == 3)
			{
				//podesi uzivo sve parametre svijetova
				SetWorldUIProgress(worldProgress);

				//ugasi faze i sve ostalo pomocuo parametara za animaciju
				progressAnimation = false;
				percentAnimationPhase = 0;
				animationController.isAnimating = false;
				// With the snapshot cleared, the next StartProgressAnimation sets the bars
				// directly unless SaveExProgressInThisWorld runs again first.
				exWorldProgress = 0;				//resetira se izracun progressa u svijetu

				//ako se mijenja svijet u updejtu okini funkciju za mijenanje svijeta
				if (isWorldChanging)
				{
					// The next-world step is skipped when this world's ID equals an instrument's
					// LEVELS_TO_UNLOCK / LEVELS_PER_WORLD (integer division) and that instrument's
					// special is not owned.
					if (worldID != (animationController.GameController.instrumentController.PANFLUTE_LEVELS_TO_UNLOCK / animationController.GameController.instrumentController.LEVELS_PER_WORLD) ||
						animationController.GameController.instrumentController.HasPanFluteSpecial())
						if (worldID != (animationController.GameController.instrumentController.SANTUR_LEVELS_TO_UNLOCK / animationController.GameController.instrumentController.LEVELS_PER_WORLD) ||
						   animationController.GameController.instrumentController.HasSanturSpecial())
							if (worldID != (animationController.GameController.instrumentController.BELLS_LEVELS_TO_UNLOCK / animationController.GameController.instrumentController.LEVELS_PER_WORLD) ||
									animationController.GameController.instrumentController.HasBellsSpecial())
								if (worldID != (animationController.GameController.instrumentController.HANGDRUM_LEVELS_TO_UNLOCK / animationController.GameController.instrumentController.LEVELS_PER_WORLD) ||
									animationController.GameController.instrumentController.HasHangDrumSpecial())
									if (worldID != (animationController.GameController.instrumentController.WHISTLE_LEVELS_TO_UNLOCK / animationController.GameController.instrumentController.LEVELS_PER_WORLD) ||
										animationController.GameController.instrumentController.HasWhistleSpecial())
										if (worldID != (animationController.GameController.instrumentController.GUITAR_LEVELS_TO_UNLOCK / animationController.GameController.instrumentController.LEVELS_PER_WORLD) ||
											animationController.GameController.instrumentController.HasGuitarSpecial())
										{
											animationController.WorldController.GoToNextWorldAnimations(isUnlockNextWorld);
											animationController.newHomeController.StartWorldLineAnimation(GameData.WorldProgress-1, isUnlockNextWorld);//posebna animacija za home gumb
										}
				}
				else //ako se nemijenja svijet samo onda provjeri za rating
				{
					// The rating panel is offered only when the world is not changing.
					animationController.WorldController.GetComponent<WorldController>().ShowRatePanel();
				}
			}
		}

		//ovdje updejtat tekst unlock svijeta
		if (unlockWorld != null && !animationController.newHomeController.isMovingWorlds)
		{
			//prvo spawnaj particle i reci da niti jedan panel ni gumb na main panelu nemogu postati interactable
			if (unlockWorld.waitForParticle)
			{
                //pokreni accept panel animaciju ako je unlockan svijet novi
                GameObject unlockParticle = Instantiate(animationController.unlockParticlePrefab);
				unlockParticle.transform.position = transform.position;
				animationController.SFXController.PlaySFX(SFX.SuccessPanel, 1);

				//ugasi particle asap
				unlockWorld.waitForParticle = false;
			}

			//pokreni prvu fazu animacije kad je pustena particle
            if (unlockWorld.lockFadeOutAnim)
            {
				// Timing here counts frames, not seconds, so its speed depends on frame rate. 50
				// frames at -0.02 alpha take the lock from 1 to 0.
				unlockWorld.lockFadeOutTime++;

				if (unlockWorld.lockFadeOutTime > 50)
				{
					unlockWorld.lockFadeOutAnim = false;
					unlockWorld.worldNameFadeInAnim = true;
                    unlockWorld.worldFadeInTime = 0;

                    //ugasi zeleni pokazatelj svijeta i pusti zeleni gumb play sa name worlda
                    unlockWorld.lockImageFade.gameObject.SetActive(false);
					unlockWorld.playImageFade.gameObject.SetActive(true);
					// The play image starts fully transparent so the fade-in below begins from
					// zero.
					unlockWorld.playImageFade.color = new Color(1,1,1,0);
                }
				else
				{
                    // postavi fadeOut zamka
                    unlockWorld.lockImageFade.color = new Color(unlockWorld.lockImageFade.color.r, unlockWorld.lockImageFade.color.g,
                                                                unlockWorld.lockImageFade.color.b, unlockWorld.lockImageFade.color.a - 0.02f);
				}
            }

			//postavi fade in novog svijeta -> vertikalno i horizontalno
			if (unlockWorld.worldNameFadeInAnim)
			{
                unlockWorld.worldFadeInTime++;

				// 91 frames at +0.011 bring the play image and name from 0 to about 1.0 (91 ×
				// 0.011 = 1.001).
				if (unlockWorld.worldFadeInTime > 91)
				{
					unlockWorld.worldNameFadeInAnim = false;
                    // For a purchased world, isAnimating and isUnlocking are left set here.
                    if (!unlockWorld.isPurchased)//ako nije purchasan svijet dopusti sve interakcije pritscima
					{
                        //ugaska animaciju
                        animationController.isAnimating = false;
                        animationController.isUnlocking = false;
					}

                    //na kraju animacije otvori ratePanel

					GameObject.Find("WorldController").GetComponent<WorldController>().ShowRatePanel();
                }
				else
				{
					unlockWorld.playImageFade.color = new Color(unlockWorld.playImageFade.color.r, unlockWorld.playImageFade.color.g,
                                                               unlockWorld.playImageFade.color.b, unlockWorld.playImageFade.color.a + 0.011f);
                    unlockWorld.worldNameTextFade.color = new Color(unlockWorld.worldNameTextFade.color.r, unlockWorld.worldNameTextFade.color.g,
                                                               unlockWorld.worldNameTextFade.color.b, unlockWorld.worldNameTextFade.color.a + 0.011f);
                }
			}
		}
	}

	private void SetWorldUINameTxt(string nameTxt)
	{
		worldNameText.text = nameTxt;   
	}

	public Text GetWorldUINameTxt()
	{
		return worldNameText;
	}

	/// <summary>
	/// This sets the lock image's sprite, not the play image's.
	/// </summary>
	public void SetWorldUIBtnImg(Sprite image)
	{
		worldBtnImgLock.sprite = image;
	}

	public Image GetWorldBtnImg()
	{
		return worldBtnImgLock;
	}

    //ovdje se podese bar za progress i sakrije svijet u slucaju da nije otkljucan svijet stavi se progress 1
	public void SetWorldUIProgress(int progress)
	{
		//ak je svijet 1 sakrijj progress 
		if (this.worldID == 1 && progress < 11)
		{
			worldProgressText.gameObject.SetActive(false);
			return;
		}

		// Locked worlds always show empty bars.
		if (GameData.UnlockedWorlds < this.worldID)//ako nije otkljucan svijet onda prikaz je progress 1 i to hard coded
		{
			progressLineTop.fillAmount = 0;
			progressLineDown.fillAmount = 0;
			return;
		}

		// Stored progress is offset by one: 1 and 2 both map to 0, 51 maps to 50 and 101 maps to
		// 100.
		if (progress == 1)
		{
			progress = 0;
		}
		else
		{
			progress--;
		}
		// After the shift, the continue text is hidden only at exactly 0 or 50.
		switch (progress)
		{
			case 0:			// ako je neki progres svijeta jjednak /0/1/50/100 stavi continue text 
				worldContinueText.gameObject.SetActive(false);
				break;
			case 50: // ako je neki progres svijeta jjednak /0/1/50/100 stavi continue text 
				worldContinueText.gameObject.SetActive(false);
				break;
			default: // ako je neki progres svijeta  stavi continue text 
				worldContinueText.gameObject.SetActive(true);
				break;
		}

		worldProgressText.gameObject.SetActive(false);
		// (p / 50) / 2 equals p / 100, so 25 fills a quarter and 100 fills completely.
		progressLineTop.fillAmount = (progress / 50f) / 2;
		progressLineDown.fillAmount = (progress / 50f) / 2;
	}

	public Text GetWorldUIProgressTxt()
	{
		return worldProgressText;
	}

	//pokusaj postavljanja onclick button addListenera
	public void SetOnClickListener(UnityAction call)
	{
		return;
	}

	//prije updejta uhvati prethodni progress iz svijeta
	public void SaveExProgressInThisWorld()
	{
		// Call this before progress is saved. StartProgressAnimation treats 0 as "no snapshot".
		exWorldProgress = Progress.GetProgressInWorld(worldID);
	}

	//pokrece animaciju progresa
	public void StartProgressAnimation(bool isWorldChanging, bool isUnlockNextWorld)
	{
		this.isWorldChanging = isWorldChanging;
		this.isUnlockNextWorld = isUnlockNextWorld;

		worldProgress = Progress.GetProgressInWorld(worldID); //dohvati update progress nakon sto se dohvati progress iz player prefsa	

		//ovo je pokusaj optimizacije tako da se itere samo kroz trenutno vidljive svjetove a ne sve nevidljvo u pozadini svijetove
		//ova if zabrana je ak niej recenica all levels done i ak je svijet 1 
		if (worldID == 1 && worldProgress < 11)
		{
			return;
		}

		if (exWorldProgress == 0)	// znaci da se setira samo progres bez animacije
		{
			SetWorldUIProgress(worldProgress);
			return;
		}

		//samo bi se trebalo uvjek provjeriti ak su progresi bari prazni jer animacija kreciu ispocetka jer ulaze ovdje u funkciju Start_progress_animation
		// ako je vec napunjeno onda result bi trebao biti 50 a ne 100 svak put kada se updejt ova funkcija se ne proslijeduje samo momante bitne

		//ostalo
		if (this.progressLineTop.fillAmount == 0.5)//provjeri jesu jel job full minimalno ovdje igracemo s  desetima procenata
		{
			return;
		}

		//resetiraj na prazna platna kod animacije 
		if (this.progressLineTop.fillAmount == this.progressLineDown.fillAmount)
		{
			fillAmountOfBars = this.progressLineTop.fillAmount;
		}
		else
		{
			fillAmountOfBars = (exWorldProgress - 1) / 50f / 2;
			this.progressLineTop.fillAmount = fillAmountOfBars;
			this.progressLineDown.fillAmount = fillAmountOfBars;
		}

		//pokreni animaciju progress
		progressAnimation = true;		//pokretanje animacije napredka
		percentAnimationPhase = 1;		//prva faza animacije percenta progressa(fade out)
	}

	//animacija otkljucavanja svijeta
	public void StartUnlockWorldAnimation(bool isPurchased)
	{
		//ugasi tekst bez progressa
		this.worldNameText.color = new Vector4(1,1,1,0);

		//postavi tekst i progress na pocetne
		SetWorldUINameTxt(GameObject.Find("WorldController").GetComponent<WorldController>().WorldBank.Worlds.First(w => w.ID == this.worldID).Title);
		// An input of 1 maps to 0, which hides the continue text and empties the bars.
		SetWorldUIProgress(1);
		// Hidden explicitly because SetWorldUIProgress can return before reaching its own hide.
		worldProgressText.gameObject.SetActive(false);
		this.worldPreview.SetActive(false);

		//postavi unlock svijet varijable prema parametrima svijeta
	    unlockWorld = new UnlockWorldsNew();
        unlockWorld.lockImageFade = worldBtnImgLock;
        unlockWorld.playImageFade = worldBtnImgPlay;
        unlockWorld.lockFadeOutAnim = true;
		unlockWorld.lockFadeOutTime = 0;
		unlockWorld.worldNameTextFade = worldNameText;
		unlockWorld.isPurchased = isPurchased;
		unlockWorld.waitForParticle = true;
		unlockWorld.worldID = worldID;

		//animacija krece s isAnimating = true jel lock isUnlocking + isPurchased
		animationController.isAnimating = true;
    }

	public void RefreshThisWorldView()
	{
		worldProgress = Progress.GetProgressInWorld(worldID); //dohvati update progress nakon sto se dohvati progress iz player prefsa	

		if (GameData.UnlockedWorlds < worldID)
		{
			worldBtnImgLock.gameObject.SetActive(true);
			worldBtnImgPlay.gameObject.SetActive(false);
			this.worldPreview.SetActive(true);
			this.worldContinueText.gameObject.SetActive(false);
			this.worldPreview.GetComponent<Button>().onClick.RemoveListener(this.animationController.WorldController.OnBtn_Preview_Clicked);
			this.worldPreview.GetComponent<Button>().onClick.AddListener(this.animationController.WorldController.OnBtn_Preview_Clicked);
			//ugasi name worlda
			SetWorldUINameTxt("");
			//postavi bug fixa da ne bude u rusiji iznad zelenog printanog ispisa
			if(GameData.IsRussian)
			{
				// Moves the preview's second child down 20 units in the Russian layout. The shift
				// applies again on every refresh of a locked world.
				Transform upd_trans = this.worldPreview.transform.GetChild(1).transform;
				upd_trans.localPosition = new Vector3(upd_trans.localPosition.x, upd_trans.localPosition.y - 20f, upd_trans.localPosition.z);
			}

		}
		else
		{
			worldBtnImgLock.gameObject.SetActive(false);
			worldBtnImgPlay.gameObject.SetActive(true);
			this.worldPreview.SetActive(false);
			this.worldContinueText.gameObject.SetActive(true);
			SetWorldUINameTxt(this.worldName);
		}

		// Runs after the lock state so the bars follow the same unlocked check.
		SetWorldUIProgress(worldProgress);
	}
}

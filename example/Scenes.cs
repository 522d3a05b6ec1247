/*
 * Builds in code what scene files and the inspector would hold. Each registered builder creates
 * one scene's GameObjects, adds the game's components and fills their public fields so the scripts
 * reach each other, named placeholder sprites and silent clips of set lengths. Host runs a builder
 * while loading and wakes behaviours only after it returns, so every field set here is in place
 * before Awake. The walking levels point onward by scene name: Level1's phone to Level11, Level2's
 * girl to Level22 and Level3's granny to Level33. Each of the three mini-games gets its own
 * tracker from ResultTracker.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// What Unity's scene files and inspector do: each scene's objects with the game's scripts, wired as a designer would.
public static class Scenes
{
    /// <summary>
    /// These names must be the strings later passed to SceneManager.LoadScene. Host logs an error
    /// for a name it does not know, and adding a name again replaces its builder.
    /// </summary>
    public static void Register()
    {
        Host.AddScene("Comic", Comic);
        Host.AddScene("Level1", () => WalkingLevel(1));
        Host.AddScene("Level2", () => WalkingLevel(2));
        Host.AddScene("Level3", () => WalkingLevel(3));
        Host.AddScene("Level11", Phone);
        Host.AddScene("Level22", GirlQuestions);
        Host.AddScene("Level33", Clouds);
        Host.AddScene("FinalScene", Final);
    }

    static void Comic()
    {
        var comic = Make("ComicManager", 0, 0, typeof(ComicManager), typeof(AudioSource));
        var image = Child(comic, "ComicImage", typeof(Image), typeof(CanvasGroup));
        var manager = comic.GetComponent<ComicManager>();
        // Three pages, each a sprite named comic_page_N with a 1.5 s voice clip named
        // comic_voice_N.
        manager.comicPages = new[] { Page(1), Page(2), Page(3) };
        manager.comicImage = image.GetComponent<Image>();
        manager.canvasGroup = image.GetComponent<CanvasGroup>();
        manager.audioSource = comic.GetComponent<AudioSource>();
        manager.pageTurnSound = Clip("page_turn", 0.5f);

        var skip = Make("SkipButton", 7, -4, typeof(Button));
        Child(skip, "Label", typeof(Text)).GetComponent<Text>().text = "Пропустить";
        // The skip button calls SkipComic straight from onClick; the example's press command finds
        // this button by its Text label.
        skip.GetComponent<Button>().onClick.AddListener(manager.SkipComic);
    }

    static ComicManager.ComicPage Page(int number) =>
        new ComicManager.ComicPage { image = Picture($"comic_page_{number}"), audio = Clip($"comic_voice_{number}", 1.5f) };

    /// <summary>
    /// Indexed by level minus one. Each line is a speaker and a text, and the speaker decides the
    /// portrait: the grandson's for "Внук", the granny's for anyone else.
    /// </summary>
    static readonly string[][][] dialogues =
    {
        new[] { new[] { "Бабушка", "Ой, внучек, что-то мне нехорошо..." }, new[] { "Внук", "Бабушка, что с тобой?" },
                new[] { "Бабушка", "Сердце прихватило. Позвони в скорую!" } },
        new[] { new[] { "Бабушка", "Спасибо, внучек, врачи помогли." },
                new[] { "Бабушка", "А вон та девушка давно на тебя смотрит. Поговори с ней!" } },
        new[] { new[] { "Бабушка", "Что-то ты грустный, внучек." }, new[] { "Внук", "На душе тучи, бабушка." },
                new[] { "Бабушка", "Прогони их добрыми словами!" } },
    };

    /// <summary>
    /// Level must be 1, 2 or 3, as any other value falls outside dialogues. All three levels share
    /// the player, granny, dialogue UI and scene loader and differ only in what the granny's zone
    /// does next.
    /// </summary>
    static void WalkingLevel(int level)
    {
        MainCamera();
        // The player's non-trigger box is 1 unit wide and the granny zone's trigger box is 3. With
        // unit scales, as the host stub measures overlap, they touch once their centres are less
        // than 2 apart. Starting from x = -8, the player must pass x = -5 on the way towards the
        // granny at -3.
        var player = Make("Player", -8, 0, typeof(Player), typeof(BoxCollider2D), typeof(SpriteRenderer));
        player.tag = "Player";
        player.GetComponent<SpriteRenderer>().sprite = Picture("player");

        var granny = Make("Granny", -3, 0, typeof(Animator), typeof(SpriteRenderer));
        granny.GetComponent<SpriteRenderer>().sprite = Picture("granny");
        var dialogue = ScriptableObject.CreateInstance<DialogueData>();
        foreach (string[] line in dialogues[level - 1])
            dialogue.lines.Add(new DialogueData.DialogueLine { speakerName = line[0], portrait = Picture(line[0] == "Внук" ? "grandson_portrait" : "granny_portrait"), text = line[1] });
        // The zone goes on a child of the granny, so its trigger collider and icon sit at her
        // position while her own object carries only the animator and sprite.
        var grannyZone = Zone(Child(granny, "GrannyZone"), InteractableType.Granny, 3f);
        grannyZone.dialogueData = dialogue;

        if (level == 1)
        {
            grannyZone.completionType = DialogueCompletionType.ActivatePhoneThenLoadScene;
            var phone = Make("Phone", 6, 0, typeof(SpriteRenderer));
            phone.GetComponent<SpriteRenderer>().sprite = Picture("phone");
            Zone(phone, InteractableType.Phone, 2f).sceneToLoad = "Level11";
        }
        else if (level == 2)
        {
            grannyZone.completionType = DialogueCompletionType.ActivateGirlThenTalk;
            var girlSprite = Make("GirlSprite", 6, 0, typeof(SpriteRenderer));
            girlSprite.GetComponent<SpriteRenderer>().sprite = Picture("girl");
            // The girl's sprite starts inactive and is handed to the granny's zone as
            // objectToActivate. The girl's own zone is on a separate, spriteless object that is
            // active from the start.
            girlSprite.SetActive(false);
            grannyZone.objectToActivate = girlSprite;
            Zone(Make("Girl", 6, 0), InteractableType.Girl, 2f).sceneToLoad = "Level22";
        }
        else
        {
            grannyZone.completionType = DialogueCompletionType.LoadSceneImmediately;
            grannyZone.sceneToLoad = "Level33";
        }

        // The dialogue manager gets no fields: it reaches the dialogue UI only through
        // UIManager.Instance.dialogueUI, so that field must be set below.
        Make("DialogueManager", 0, 0, typeof(DialogueManager));
        var ui = Make("UI", 0, 0, typeof(UIManager), typeof(DialogueUI));
        var panel = Child(ui, "DialoguePanel");
        var dialogueUI = ui.GetComponent<DialogueUI>();
        ui.GetComponent<UIManager>().dialogueUI = dialogueUI;
        dialogueUI.dialoguePanel = panel;
        dialogueUI.speakerNameText = Child(panel, "SpeakerName", typeof(Text)).GetComponent<Text>();
        dialogueUI.dialogueText = Child(panel, "DialogueText", typeof(Text)).GetComponent<Text>();
        dialogueUI.speakerPortrait = Child(panel, "Portrait", typeof(Image)).GetComponent<Image>();

        var loader = Make("SceneLoader", 0, 0, typeof(SceneLoader));
        var fade = Make("Fade", 0, 0, typeof(Image));
        fade.GetComponent<Image>().color = Color.black;
        fade.SetActive(false);
        loader.GetComponent<SceneLoader>().fadeImage = fade.GetComponent<Image>();
    }

    /// <summary>
    /// Adds an InteractableZone to the owner with a trigger box of size by size (3 gives a 3 × 3
    /// box) and a press-E icon child 1.5 units above. The zone is returned so the caller can set
    /// its dialogue, completion type or scene.
    /// </summary>
    static InteractableZone Zone(GameObject owner, InteractableType type, float size)
    {
        var zone = owner.AddComponent<InteractableZone>();
        zone.interactableType = type;
        var collider = owner.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = new Vector2(size, size);
        var icon = Child(owner, "Icon", typeof(SpriteRenderer));
        icon.transform.localPosition = new Vector3(0, 1.5f, 0);
        icon.GetComponent<SpriteRenderer>().sprite = Picture("icon_press_e");
        zone.iconSpriteRenderer = icon.GetComponent<SpriteRenderer>();
        return zone;
    }

    static void Phone()
    {
        MainCamera();
        var manager = Make("PhoneGameManager", 0, 0, typeof(PhoneGameManager));
        manager.tag = "GameManager";
        var phone = manager.GetComponent<PhoneGameManager>();
        phone.phoneNumber = "103";
        phone.displayText = Make("Display", 0, 3.5f, typeof(TextMesh)).GetComponent<TextMesh>();
        phone.digitButtons = new DigitButton[10];
        for (int digit = 0; digit < 10; digit++)
        {
            // Digits 1 to 9 form a 3 × 3 keypad with 1.5 units between keys, and 0 sits alone
            // below. The column is (digit - 1) % 3 and the row is the integer division (digit - 1)
            // / 3. So 1 lands at (-1.5, 1.5), 5 at (0, 0), 9 at (1.5, -1.5) and 0 at (0, -3).
            float x = digit == 0 ? 0 : ((digit - 1) % 3 - 1) * 1.5f;
            float y = digit == 0 ? -3 : 1.5f - (digit - 1) / 3 * 1.5f;
            var button = Make("Digit" + digit, x, y, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(DigitButton));
            button.GetComponent<SpriteRenderer>().sprite = Picture("phone_button");
            Child(button, "Label", typeof(TextMesh)).GetComponent<TextMesh>().text = digit.ToString();
            // The array index equals the digit; PhoneGameManager later swaps the buttons'
            // positions, not their places in this array.
            phone.digitButtons[digit] = button.GetComponent<DigitButton>();
        }
        phone.resultTracker = ResultTracker();
    }

    static void GirlQuestions()
    {
        MainCamera();
        var audio = Make("AudioManager", 0, 0, typeof(AudioManager));
        var audioManager = audio.GetComponent<AudioManager>();
        // Three separate AudioSources on one object, given in turn to music, effects and voice.
        audioManager.musicSource = audio.AddComponent<AudioSource>();
        audioManager.sfxSource = audio.AddComponent<AudioSource>();
        audioManager.voiceSource = audio.AddComponent<AudioSource>();

        var girl = Make("Girl", 0, 2, typeof(Animator), typeof(SpriteRenderer));
        girl.GetComponent<SpriteRenderer>().sprite = Picture("girl");
        var patience = Make("Patience", -6, 4, typeof(PatienceIndicator)).GetComponent<PatienceIndicator>();
        for (int i = 0; i < 3; i++)
        {
            // Writes into heartImages without creating it, so the indicator must already hold an
            // array of at least three.
            patience.heartImages[i] = Child(patience.gameObject, "Heart" + (i + 1), typeof(Image)).GetComponent<Image>();
            patience.heartImages[i].sprite = Picture("heart");
        }
        var screens = Make("Screens", 0, 0, typeof(UIScreenManager)).GetComponent<UIScreenManager>();
        screens.winScreen = Screen(screens.gameObject, "WinScreen", "Она улыбается! Свидание назначено!");
        screens.loseScreen = Screen(screens.gameObject, "LoseScreen", "Она ушла обиженной...");

        // The answer prefab is an asset outside the scene. Its FallingAnswer points at the
        // prefab's own Button and label, and Host.Instantiate remaps such references to the
        // matching components of each copy.
        var prefab = Host.Prefab("FallingAnswer", typeof(RectTransform), typeof(Button), typeof(FallingAnswer));
        var label = new GameObject("Label", typeof(TextMeshProUGUI));
        label.transform.SetParent(prefab.transform);
        var falling = prefab.GetComponent<FallingAnswer>();
        falling.button = prefab.GetComponent<Button>();
        falling.textDisplay = label.GetComponent<TextMeshProUGUI>();

        var manager = Make("GirlDialogueManager", 0, 0, typeof(GirlDialogueManager)).GetComponent<GirlDialogueManager>();
        // Each question gives the correct answer first and then three wrong ones: four answers in
        // all, matching the four voice clips that Question adds.
        manager.questions.Add(Question(1, "Как меня зовут?", "Маша", "Даша", "Глаша", "Наташа"));
        manager.questions.Add(Question(2, "Какие цветы я люблю?", "Ромашки", "Кактусы", "Лопухи", "Крапиву"));
        manager.questions.Add(Question(3, "Куда пойдём гулять?", "В парк", "На свалку", "В гараж", "На стройку"));
        manager.fallingAnswerPrefab = prefab;
        manager.answersParent = Make("Answers", 0, 0, typeof(RectTransform)).transform;
        manager.questionText = Make("Question", 0, 4, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        manager.patienceIndicator = patience;
        manager.girlAnimator = girl.GetComponent<Animator>();
        manager.uiScreenManager = screens;
        manager.resultTracker = ResultTracker();
    }

    static GameObject Screen(GameObject parent, string name, string text)
    {
        var screen = Child(parent, name, typeof(Image));
        Child(screen, name + "Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = text;
        return screen;
    }

    /// <summary>
    /// Always adds four voice clips, answer_N_0 to answer_N_3, whatever the number of wrong
    /// answers, plus one happy and one angry reaction clip of 1 s each.
    /// </summary>
    static QuestionData Question(int number, string question, string correct, params string[] wrong)
    {
        var data = ScriptableObject.CreateInstance<QuestionData>();
        data.questionText = question;
        data.correctAnswer = correct;
        data.wrongAnswers.AddRange(wrong);
        for (int i = 0; i < 4; i++) data.answerVoices.Add(Clip($"answer_{number}_{i}", 1f));
        data.correctReactionSound = Clip("girl_happy", 1f);
        data.wrongReactionSound = Clip("girl_angry", 1f);
        return data;
    }

    static void Clouds()
    {
        MainCamera();
        // Unlike the walking levels, this player has no collider; it stands at the origin, with
        // the Rolik sprite one unit below.
        var player = Make("Player", 0, 0, typeof(Player), typeof(SpriteRenderer));
        player.tag = "Player";
        player.GetComponent<SpriteRenderer>().sprite = Picture("player");
        Make("Rolik", 0, -1, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Picture("rolik");

        // As with the answer prefab, the controller is wired to the prefab's own text, sprite and
        // particles, which Host.Instantiate remaps to each copy's components.
        var cloud = Host.Prefab("Cloud", typeof(SpriteRenderer), typeof(ParticleSystem), typeof(CloudController));
        cloud.GetComponent<SpriteRenderer>().sprite = Picture("cloud");
        var phrase = new GameObject("Phrase", typeof(TextMesh));
        phrase.transform.SetParent(cloud.transform);
        var controller = cloud.GetComponent<CloudController>();
        controller.phraseText = phrase.GetComponent<TextMesh>();
        controller.cloudSprite = cloud.GetComponent<SpriteRenderer>();
        controller.destroyParticles = cloud.GetComponent<ParticleSystem>();

        var effects = Make("ParticleEffectManager", 0, 0, typeof(ParticleEffectManager)).GetComponent<ParticleEffectManager>();
        effects.cloudDestroyEffect = Host.Prefab("CloudDestroyEffect", typeof(ParticleSystem));
        effects.correctLetterEffect = Host.Prefab("CorrectLetterEffect", typeof(ParticleSystem));
        effects.wrongLetterEffect = Host.Prefab("WrongLetterEffect", typeof(ParticleSystem));

        var meter = Make("PatienceMeter", -6, 4, typeof(PatienceMeter)).GetComponent<PatienceMeter>();
        meter.fillImage = Child(meter.gameObject, "Fill", typeof(Image)).GetComponent<Image>();
        // Unlike heartImages in GirlQuestions, the life icon array is created here, with three
        // slots.
        meter.lifeIcons = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            meter.lifeIcons[i] = Child(meter.gameObject, "Life" + (i + 1), typeof(Image)).GetComponent<Image>();
            meter.lifeIcons[i].sprite = Picture("life");
        }
        var audio = Make("AudioPhrasePlayer", 0, 0, typeof(AudioPhrasePlayer), typeof(AudioSource));
        audio.GetComponent<AudioPhrasePlayer>().audioSource = audio.GetComponent<AudioSource>();
        var darken = Make("DarkenScreen", 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        darken.color = Color.black;

        var manager = Make("CloudGameManager", 0, 0, typeof(CloudGameManager)).GetComponent<CloudGameManager>();
        manager.cloudPrefab = cloud;
        manager.playerTransform = player.transform;
        // Three phrases, each with its own cloud colour and a clip of 1.5, 2 or 2 seconds.
        manager.cloudPhrases.Add(new CloudPhrase { text = "я смогу", audioClip = Clip("phrase_1", 1.5f), cloudColor = Color.white });
        manager.cloudPhrases.Add(new CloudPhrase { text = "всё будет хорошо", audioClip = Clip("phrase_2", 2f), cloudColor = Color.yellow });
        manager.cloudPhrases.Add(new CloudPhrase { text = "добро сильнее зла", audioClip = Clip("phrase_3", 2f), cloudColor = Color.blue });
        manager.patienceMeter = meter;
        manager.audioPlayer = audio.GetComponent<AudioPhrasePlayer>();
        manager.darkenScreen = darken;
        manager.gameOverText = Make("GameOverText", 0, 1, typeof(TextMesh)).GetComponent<TextMesh>();
        manager.gameWinText = Make("GameWinText", 0, 1, typeof(TextMesh)).GetComponent<TextMesh>();
        manager.particleEffectManager = effects;
        manager.resultTracker = ResultTracker();

        // The text input handler is a separate object that reaches the cloud game and the effects
        // only through these two fields.
        var input = Make("TextInputHandler", 0, 0, typeof(TextInputHandler)).GetComponent<TextInputHandler>();
        input.gameManager = manager;
        input.particleEffectManager = effects;
    }

    /// <summary>
    /// Like the comic scene, the final scene builds no camera. Its image, text, canvas group and
    /// audio source all hang on one object.
    /// </summary>
    static void Final()
    {
        var final = Make("FinalSceneManager", 0, 0, typeof(FinalSceneManager), typeof(CanvasGroup), typeof(AudioSource));
        var manager = final.GetComponent<FinalSceneManager>();
        manager.goodEndingSprite = Picture("good_ending");
        manager.badEndingSprite = Picture("bad_ending");
        manager.goodEndingSound = Clip("good_ending_music", 3f);
        manager.badEndingSound = Clip("bad_ending_music", 3f);
        manager.backgroundImage = Child(final, "Background", typeof(Image)).GetComponent<Image>();
        manager.resultText = Child(final, "Result", typeof(Text)).GetComponent<Text>();
        manager.canvasGroup = final.GetComponent<CanvasGroup>();
        manager.audioSource = final.GetComponent<AudioSource>();
    }

    // The mini-games' result screens and moving on: the same in Level11, Level22 and Level33.
    static LevelResultTracker ResultTracker()
    {
        var tracker = Make("LevelResultTracker", 0, 0, typeof(LevelResultTracker)).GetComponent<LevelResultTracker>();
        // The win and lose messages are whole objects holding a Text and are given to the tracker
        // as GameObjects; the fade canvas group is a separate top-level object.
        tracker.gameWinText = Child(tracker.gameObject, "WinMessage", typeof(Text));
        tracker.gameWinText.GetComponent<Text>().text = "Победа!";
        tracker.gameOverText = Child(tracker.gameObject, "LoseMessage", typeof(Text));
        tracker.gameOverText.GetComponent<Text>().text = "Поражение!";
        tracker.fadeCanvasGroup = Make("ResultFade", 0, 0, typeof(CanvasGroup), typeof(Image)).GetComponent<CanvasGroup>();
        return tracker;
    }

    /// <summary>
    /// Tagged MainCamera so that Camera.main finds it.
    /// </summary>
    static void MainCamera() => Make("Main Camera", 0, 0, typeof(Camera)).tag = "MainCamera";

    static GameObject Make(string name, float x, float y, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform);
        // A child starts exactly at its parent's position; callers move it afterwards where
        // needed, as Zone does for the icon.
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    /// <summary>
    /// A placeholder sprite that carries only a name, which the example's show command prints.
    /// </summary>
    static Sprite Picture(string name) => new Sprite { name = name };

    /// <summary>
    /// Mono at 44100 Hz with seconds × 44100 samples, truncated. For example, 1.5 s gives 66150
    /// samples, which the AudioClip stub turns back into a length of 1.5 s.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
}

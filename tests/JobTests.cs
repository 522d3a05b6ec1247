/*
 * Plays each scene through Game and Host, then checks what the player would see: comic pages,
 * dialogue text, colliders, animator triggers, the phone display, quiz hearts, clouds and endings,
 * as well as the wins and losses recorded. The Host.Run waits give fades, typing and delayed scene
 * loads time to finish before each check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;
using Object = UnityEngine.Object;

public class ComicTests
{
    [Fact]
    public void SpaceTurnsThePagesThenLevel1Loads()
    {
        Game.Load("Comic");
        Image page = Game.Find<Image>("ComicImage");
        // Waits 3.6 s for the first page, 4.6 s after each Space for the next page, and 3 s after
        // the third Space for Level1 to load.
        Host.Run(3.6f);
        Assert.Equal("comic_page_1", page.sprite.name);
        Game.Key(KeyCode.Space);
        Host.Run(4.6f);
        Assert.Equal("comic_page_2", page.sprite.name);
        Game.Key(KeyCode.Space);
        Host.Run(4.6f);
        Assert.Equal("comic_page_3", page.sprite.name);
        Game.Key(KeyCode.Space);
        Host.Run(3f);
        Assert.Equal("Level1", Game.Scene);
    }

    [Fact]
    public void SkipButtonGoesToLevel1AtOnce()
    {
        Game.Load("Comic");
        Host.Run(3.5f);
        // Finds the skip button by the label of its child Text. Single fails the test if no
        // button, or more than one, carries that label.
        Button skip = Object.FindObjectsOfType<Button>().Single(b => b.GetComponentInChildren<Text>().text == "Пропустить");
        skip.onClick.Invoke();
        Host.Run(0.4f);
        Assert.Equal("Level1", Game.Scene);
    }
}

public class WalkingTests
{
    [Fact]
    public void PlayerTalksToGrannyThenThePhoneIsAvailable()
    {
        Game.Load("Level1");
        Host.Frame();
        Transform player = GameObject.Find("Player").transform;
        Game.Hold(KeyCode.D, 1f);
        // One second of holding D brings the player to x = -3, checked to one decimal place, and
        // from there E starts the granny's dialogue.
        Assert.Equal(-3f, player.position.x, 1);
        Game.Key(KeyCode.E);
        Host.Run(0.2f);

        Text text = Game.Find<Text>("DialogueText");
        // xUnit's StartsWith takes the expected start first. So this checks that the text shown so
        // far is a prefix of the full line, and the next line checks that typing has not finished.
        Assert.StartsWith(text.text, "Ой, внучек, что-то мне нехорошо...");
        Assert.NotEqual("Ой, внучек, что-то мне нехорошо...", text.text);
        // A Space pressed while the line is still typing shows the whole line at once.
        Game.Key(KeyCode.Space);
        Assert.Equal("Ой, внучек, что-то мне нехорошо...", text.text);
        Assert.Equal("Бабушка", Game.Find<Text>("SpeakerName").text);

        Game.Hold(KeyCode.D, 0.5f);
        // Holding D while the dialogue is open leaves the player where it was.
        Assert.Equal(-3f, player.position.x, 1);

        Game.Key(KeyCode.Space);
        Host.Run(2f);
        Assert.Equal("Бабушка, что с тобой?", text.text);
        Assert.Equal("Внук", Game.Find<Text>("SpeakerName").text);
        Game.Key(KeyCode.Space);
        Host.Run(3f);
        // The phone's collider stays off until the last Space closes the dialogue. Only then is
        // the collider enabled and the FeelBad trigger set on the granny.
        Assert.False(Game.Find<BoxCollider2D>("Phone").enabled);
        Game.Key(KeyCode.Space);

        Assert.True(Game.Find<BoxCollider2D>("Phone").enabled);
        Assert.Equal("FeelBad", Game.Find<Animator>("Granny").lastTrigger);
        Game.Hold(KeyCode.D, 0.5f);
        Assert.True(player.position.x > -1f);
    }

    [Fact]
    public void PhoneLoadsLevel11AfterTheFade()
    {
        Game.Load("Level1");
        Game.TalkToGranny();
        Game.Hold(KeyCode.D, 2f);
        Game.Key(KeyCode.E);
        Host.Run(0.5f);
        // Half a second after E, the scene is still Level1 and the fade is more than 0.4 opaque.
        // After 0.6 s more, Level11 has loaded.
        Assert.Equal("Level1", Game.Scene);
        Assert.True(GameObject.Find("Fade").GetComponent<Image>().color.a > 0.4f);
        Host.Run(0.6f);
        Assert.Equal("Level11", Game.Scene);
    }

    [Fact]
    public void GrannyInLevel2ShowsTheGirlWhoLeadsToLevel22()
    {
        Game.Load("Level2");
        Host.Frame();
        Assert.False(Game.Find<BoxCollider2D>("Girl").enabled);
        Game.TalkToGranny();
        Assert.NotNull(GameObject.Find("GirlSprite"));
        GirlLeadsToLevel22();
    }

    [Fact]
    public void GirlHiddenUntilTheGrannyIsDoneIsAvailableOnceShown()
    {
        Game.Load("Level2");
        // Moving Girl under the granny's objectToActivate ties the girl to that object. The girl
        // must then still work once the granny's dialogue has shown it.
        GameObject.Find("Girl").transform.SetParent(Game.Granny.objectToActivate.transform);
        Game.TalkToGranny();
        Host.Frame();
        GirlLeadsToLevel22();
    }

    static void GirlLeadsToLevel22()
    {
        Assert.True(Game.Find<BoxCollider2D>("Girl").enabled);
        Game.Hold(KeyCode.D, 2f);
        Game.Key(KeyCode.E);
        Host.Run(1.1f);
        Assert.Equal("Level22", Game.Scene);
    }

    [Fact]
    public void DialogueStartedDuringTheHideFadeStaysOnScreen()
    {
        Game.Load("Level1");
        Game.TalkToGranny();
        // Starts the granny's dialogue again straight after the last one closed. 2.5 s later the
        // panel must still be active at full alpha, so the earlier dialogue's hide must not finish
        // over the new one.
        Object.FindObjectOfType<DialogueManager>().StartDialogue(Game.Granny.dialogueData, Game.Granny);
        Host.Run(2.5f);
        Assert.NotNull(GameObject.Find("DialoguePanel"));
        Assert.Equal(1f, Game.Find<CanvasGroup>("DialoguePanel").alpha);
    }

    [Fact]
    public void GrannyInLevel3LoadsTheClouds()
    {
        Game.Load("Level3");
        Game.TalkToGranny();
        Host.Run(1.1f);
        Assert.Equal("Level33", Game.Scene);
    }
}

public class PhoneTests
{
    [Fact]
    public void Dialling103WinsAndLevel2Follows()
    {
        Game.Load("Level11");
        Host.Frame();
        // Positions are compared as sorted strings, so the check holds in whatever order
        // FindObjectsOfType returns them. A click must not move any digit button.
        var places = Object.FindObjectsOfType<DigitButton>().Select(b => b.transform.position.ToString()).OrderBy(p => p).ToList();
        Game.Click("Digit1");
        Assert.Equal(places, Object.FindObjectsOfType<DigitButton>().Select(b => b.transform.position.ToString()).OrderBy(p => p));
        Game.Click("Digit0");
        Game.Click("Digit3");
        TextMesh display = Game.Find<TextMesh>("Display");
        Assert.Equal("103", display.text);
        Assert.Equal(1, Game.Wins);
        Assert.NotNull(GameObject.Find("WinMessage"));

        // A digit pressed after the win is ignored, and Level2 loads within 7.5 s.
        Game.Click("Digit5");
        Assert.Equal("103", display.text);
        Host.Run(7.5f);
        Assert.Equal("Level2", Game.Scene);
    }

    [Fact]
    public void AnotherNumberLoses()
    {
        Game.Load("Level11");
        Host.Frame();
        Game.Click("Digit1");
        Game.Click("Digit1");
        Game.Click("Digit2");
        Assert.Equal("112", Game.Find<TextMesh>("Display").text);
        Assert.Equal(0, Game.Wins);
        Assert.Equal(1, Game.Losses);
        Assert.NotNull(GameObject.Find("LoseMessage"));
    }
}

public class GirlTests
{
    [Fact]
    public void RightAnswersWin()
    {
        Game.Load("Level22");
        Host.Frame();
        Assert.Equal("Как меня зовут?", Game.Find<TextMeshProUGUI>("Question").text);
        // Answer waits up to 30 s for its falling answer, so answers can follow each other without
        // a pause. The 3.1 s waits let the next question or the end screen appear.
        Game.Answer("Маша");
        Host.Run(3.1f);
        Assert.Equal("Какие цветы я люблю?", Game.Find<TextMeshProUGUI>("Question").text);
        Game.Answer("Ромашки");
        Game.Answer("В парк");
        Host.Run(3.1f);
        Assert.NotNull(GameObject.Find("WinScreen"));
        Assert.Null(GameObject.Find("LoseScreen"));
        Assert.Equal(1, Game.Wins);
    }

    [Fact]
    public void WrongAnswersCostHeartsAndLose()
    {
        Game.Load("Level22");
        Host.Frame();
        // A wrong answer takes Heart3 away, leaves Heart2 and sets the girl's Angry trigger.
        Game.Answer("Даша");
        Host.Run(1.1f);
        Assert.Null(GameObject.Find("Heart3"));
        Assert.NotNull(GameObject.Find("Heart2"));
        Assert.Equal("Angry", Game.Find<Animator>("Girl").lastTrigger);
        Host.Run(2f);
        // With one right answer out of three, the round ends on LoseScreen and records one loss.
        Game.Answer("Ромашки");
        Game.Answer("На свалку");
        Host.Run(3.1f);
        Assert.NotNull(GameObject.Find("LoseScreen"));
        Assert.Equal(1, Game.Losses);
    }
}

public class CloudTests
{
    [Fact]
    public void TypingEveryPhraseWins()
    {
        Game.Load("Level33");
        var manager = Object.FindObjectOfType<CloudGameManager>();
        // Types each phrase, in list order, into whichever cloud is active, so the clouds are
        // expected to come in that order.
        foreach (CloudPhrase phrase in manager.cloudPhrases)
        {
            Assert.True(Game.RunUntil(() => manager.GetActiveCloud() != null, 5f));
            CloudController cloud = manager.GetActiveCloud();
            Host.Type(phrase.text);
            Host.Frame();
            // Waits for the cloud to compare equal to null, as a destroyed Unity object does. Then
            // it checks that the destroy effect takes the phrase's colour.
            Assert.True(Game.RunUntil(() => cloud == null, 2f));
            ParticleSystem effect = GameObject.Find("CloudDestroyEffect(Clone)").GetComponent<ParticleSystem>();
            Assert.Equal(phrase.cloudColor, effect.main.startColor);
        }
        Host.Run(4f);
        Assert.Equal("Добро внутри тебя растёт!", Game.Find<TextMesh>("GameWinText").text);
        Assert.Equal(1, Game.Wins);
        Assert.NotNull(GameObject.Find("Rolik"));
    }

    [Fact]
    public void CloudsLeftAloneCostLivesAndLose()
    {
        Game.Load("Level33");
        var meter = Object.FindObjectOfType<PatienceMeter>();
        // With no typing, a life is lost within 15 s. A second later Life3 is gone and the Fill
        // image is below 0.9.
        Assert.True(Game.RunUntil(() => meter.GetCurrentLives() == 2, 15f));
        Host.Run(1f);
        Assert.True(Game.Find<Image>("Fill").fillAmount < 0.9f);
        Assert.Null(GameObject.Find("Life3"));
        Assert.True(Game.RunUntil(() => Game.Losses == 1, 30f));
        Assert.Equal(0, meter.GetCurrentLives());
        Host.Run(2f);
        Assert.Equal("Зло внутри тебя растёт!", Game.Find<TextMesh>("GameOverText").text);
        Assert.Null(GameObject.Find("Rolik"));
        Assert.Equal(0, Game.Wins);
    }

    [Fact]
    public void SpawnedCloudGetsASpeedFromTheRange()
    {
        Game.Load("Level33");
        var spawner = new GameObject("CloudSpawner").AddComponent<CloudSpawner>();
        spawner.cloudPrefab = Object.FindObjectOfType<CloudGameManager>().cloudPrefab;
        spawner.spawnArea = GameObject.Find("DarkenScreen").transform;
        spawner.playerTarget = GameObject.Find("Player").transform;
        // Both ends of the range are 5, so any speed taken from it is 5 and the check can be
        // exact.
        spawner.speedRange = new Vector2(5f, 5f);
        Host.Frame();
        Assert.Equal(5f, Game.Find<CloudController>("Cloud(Clone)").moveSpeed);
    }
}

public class FinalTests
{
    [Fact]
    public void TwoLossesGiveTheBadEnding()
    {
        Game.Load("FinalScene");
        // The results are added after Load, which clears them, and before the frame that has to
        // show the ending.
        GameResultManager.AddLoss();
        GameResultManager.AddLoss();
        Host.Frame();
        Assert.Equal("bad_ending", Game.Find<Image>("Background").sprite.name);
        Assert.Equal(Color.red, Game.Find<Text>("Result").color);
    }

    [Fact]
    public void OneLossGivesTheGoodEndingAndSpaceQuits()
    {
        Game.Load("FinalScene");
        GameResultManager.AddLoss();
        GameResultManager.AddWin();
        Host.Frame();
        Assert.Equal("good_ending", Game.Find<Image>("Background").sprite.name);
        Assert.Equal(Color.green, Game.Find<Text>("Result").color);
        // A Space pressed at once has not quit the game 2 s later. A second Space, pressed 3 s in,
        // does quit it within 1.6 s.
        Game.Key(KeyCode.Space);
        Host.Run(2f);
        Assert.False(Host.Quitting);
        Host.Run(1f);
        Game.Key(KeyCode.Space);
        Host.Run(1.6f);
        Assert.True(Host.Quitting);
    }
}

public class TypingTests
{
    [Fact]
    public void WrongLetterIsNotTakenAndShowsTheWrongLetterEffect()
    {
        Game.Load("Level33");
        var manager = Object.FindObjectOfType<CloudGameManager>();
        Assert.True(Game.RunUntil(() => manager.GetActiveCloud() != null, 5f));
        TextMesh phrase = manager.GetActiveCloud().phraseText;
        string untouched = phrase.text;

        // The Cyrillic х is a wrong letter here: the phrase stays unchanged, and only the
        // wrong-letter effect appears.
        Host.Type("х");
        Host.Frame();
        Assert.Equal(untouched, phrase.text);
        Assert.NotNull(GameObject.Find("WrongLetterEffect(Clone)"));
        Assert.Null(GameObject.Find("CorrectLetterEffect(Clone)"));

        Host.Run(0.2f);
        // After 0.2 s, an uppercase Я is taken. It is shown as a lowercase я in a red colour tag
        // at the start of the phrase.
        Host.Type("Я");
        Host.Frame();
        Assert.StartsWith("<color=#FF0000>я</color>", phrase.text);
        Assert.NotNull(GameObject.Find("CorrectLetterEffect(Clone)"));
    }
}

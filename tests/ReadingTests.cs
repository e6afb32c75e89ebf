/*
 * Plays chapters through the running app by sending App command strings ("call
 * Type[index].Method", "set", "tap", "quit", "key") and waiting, then checks on-screen labels,
 * bookmark variables, the scene name and the server actions received. The flowchart tests instead
 * build a chapter from inline JSON tokens and run it on a bare GameObject whose handlers advance
 * after each line, so branching and SetVariable arithmetic are checked without the UI. The Inline
 * tests add tokens as blocks of the open chapter to try audio, background moves, wait tags and
 * fast-forward. Tests that switch the thread culture put it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>Reading a chapter: the book detail through Loading and Engine to the save at its end; the flowchart's rules.</summary>
public class ReadingTests
{
    private const string Book = "book5c49a3fb23d70566979531";

    /// <summary>A player past the tutorial who opened the first book from its detail.</summary>
    private static App Reading(string book = Book)
    {
        var app = new App();
        // Polls in half-second steps for at most 40 rounds, twenty seconds, and goes on without
        // failing if HomeLoading never appears.
        for (int i = 0; i < 40 && App.Scene != "HomeLoading"; i++) app.Wait(0.5f);
        // Cleared while HomeLoading runs, before the fifteen-second wait; Tutorial below leaves
        // the flag alone, and that player lands in the Engine scene without opening a detail.
        StaticData.GO_TUTORIAL = false;
        return Open(app.Wait(15), book);
    }

    private static App Open(App app, string book)
    {
        // The one-second pause comes between SetUpDetail and PlayBook, and the twenty seconds
        // cover the change to the Engine scene that callers then assert.
        return app.Do("call DetailViewer[0].SetUpDetail " + book).Wait(1).Do("call DetailViewer[0].PlayBook").Wait(20);
    }

    private static App Taps(App app, int n)
    {
        // Taps are spaced 1.5 seconds apart, so n taps wait 1.5·n seconds in all, for example 6
        // seconds for Taps(app, 4).
        for (int i = 0; i < n; i++) app.Do("tap").Wait(1.5f);
        return app;
    }

    /// <summary>From the chapter's start through the name, the chat and the call to the order choice.</summary>
    private static App ToOrder(App app)
    {
        // Four taps reach the name prompt, where "Anna" is typed and submitted; later labels such
        // as "Good choice, Anna." read this name back.
        Taps(app, 4).Do("set UserInputViewer[0].InputField.value Anna").Do("call UserInputViewer[0].Submit").Wait(3);
        // The eight-second wait gives the chat notification time to arrive before it is clicked.
        Taps(app, 2).Wait(8).Do("call ChatMessageViewer[0].ClickNotif").Wait(3);
        // The first choice, made inside the chat, is the answer the first test later checks
        // through the brave variable.
        Taps(app, 1).Do("call ChoiceItem[0].OnChoiceClicked").Wait(3);
        // Two more lines lead to the incoming call, which is accepted.
        Taps(app, 2).Wait(3).Do("call FrontCallViewer[0].AcceptPhone").Wait(3);
        // After the call the choice at index 1 is made; the six-second wait ends on the order
        // question that callers assert.
        return Taps(app, 2).Wait(2).Do("call ChoiceItem[1].OnChoiceClicked").Wait(6);
    }

    [Fact]
    public void AChapterIsReadToItsEndAndTheNextChapterIsSaved()
    {
        using (var app = Reading())
        {
            Assert.Equal("Engine", App.Scene);
            Assert.Contains("It is raining over the old town.", App.Labels());
            ToOrder(app);
            Assert.Contains("What do you order?", App.Labels());
            app.Do("call ChoiceItem[0].OnChoiceClicked").Wait(8);                      // Coffee, 2 gems: score + 1
            Assert.Equal(1, VisnovSaveManager.BookmarkData.GetVariable("score").IntValue);
            Assert.True(VisnovSaveManager.BookmarkData.GetVariable("brave").BoolValue);  // the chat's "Yes"
            // The second image choice is selected and then confirmed, and the full image that
            // follows is closed by its button.
            app.Do("call ImageChoicesItem[1].SelectItem").Do("call ImageChoicesViewer[0].ChooseItem").Wait(5);
            app.Do("call FullImageViewer[0].ClickButton").Wait(5);
            Assert.Contains("Good choice, Anna.", App.Labels());                       // If score == 1
            // The twenty seconds after Continue cover the save request and the return home checked
            // below.
            Taps(app, 4).Do("call EndChapterViewer[0].ClickContinue").Wait(20);
            Assert.Empty(EngineLoop.Errors);
            Assert.Contains("vn_platform:save_state", App.Server.Received);
            Assert.Equal("chTut2", VisnovSaveManager.BookmarkData.LastChapter);
            Assert.Equal("HomeScreen", App.Scene);
        }
    }

    [Fact]
    public void ATimedChoiceFallsToItsDefaultAndAChapterLeftAtHomeResumesThere()
    {
        using (var app = Reading())
        {
            // No choice is clicked, so the order's timer decides: score stays 0, unlike the 1 that
            // Coffee gives in the first test.
            ToOrder(app).Wait(12);                                                   // Tea (the default) after 10 s
            Assert.Equal(0, VisnovSaveManager.BookmarkData.GetVariable("score").IntValue);
            Assert.Contains("Which coat?", App.Labels());
            app.Do("call VNMenuViewer[0].BackToHome").Wait(10);
            Assert.Equal("HomeScreen", App.Scene);
            // Opening the same book again resumes from the saved place rather than the chapter's
            // start, so the opening line is absent and the order question returns.
            Open(app, Book);
            Assert.Equal("Engine", App.Scene);
            Assert.Equal("CallEnd", VisnovSaveManager.StateData.BlockName);                // the last command that saved its place
            Assert.Contains("What do you order?", App.Labels());
            Assert.DoesNotContain("It is raining over the old town.", App.Labels());
            app.Do("call VNMenuViewer[0].BackToHome").Wait(10);
            Assert.Equal("HomeScreen", App.Scene);
        }
    }

    [Fact]
    public void TheQuestionsAnswersAreSaved()
    {
        using (var app = Reading("bookNightTrain"))
        {
            // The book's first chapter: one line, the first choice, two lines, then Continue saves
            // and returns home.
            Taps(app, 1).Do("call ChoiceItem[0].OnChoiceClicked").Wait(3);
            Taps(app, 2).Do("call EndChapterViewer[0].ClickContinue").Wait(20);
            // Reopened, the next chapter ends after three lines; only one second passes before the
            // question pop-up is agreed to.
            Taps(Open(app, "bookNightTrain"), 3).Do("call EndChapterViewer[0].ClickContinue").Wait(1);
            app.Do("call QuestionPopUpViewer[0].Agree").Wait(3);
            foreach (string answer in new[] { "Yes", "Nobody" })
            {
                // The live items are queried again for each answer; only an active item showing
                // exactly that answer matches, and its position in the list becomes the index of
                // the call.
                var items = EngineLoop.Live(typeof(QuestChoiceItem)).Cast<QuestChoiceItem>().ToList();
                app.Do("call QuestChoiceItem[" + items.FindIndex(q => q.gameObject.activeInHierarchy && q.ChoiceText.text == answer) + "].ChooseAnswer").Wait(1);
            }
            app.Wait(20);
            QuestionResult result = VisnovSaveManager.BookmarkData.QuestionResult;
            Assert.Equal("chTrain2", result.ChapterId);
            Assert.Equal(new[] { "Yes", "Nobody" }, result.Answers);
            // AnswerIndex pairs with Answers: 0 for "Yes" and 1 for "Nobody", each the position of
            // the chosen item within its question.
            Assert.Equal(new[] { 0, 1 }, result.AnswerIndex);
            Assert.Equal(1, StaticData.QUESTION_REWARD);                                  // the server saw them at the chapter's end
            Assert.Equal("HomeScreen", App.Scene);
        }
    }

    [Fact]
    public void AChapterStartedBeforeTheDevicesCultureChangedStillEnds()
    {
        using (var app = Reading("bookNightTrain"))
        {
            Taps(app, 1).Do("call ChoiceItem[0].OnChoiceClicked").Wait(3);
            Taps(app, 2);
            // ar-SA's default calendar is not Gregorian, so date text parsed under it differs from
            // what the previous culture wrote; finally restores the thread's culture even if the
            // wait throws.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ar-SA");              // its start time was written before
            try { app.Do("call EndChapterViewer[0].ClickContinue").Wait(20); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Equal("HomeScreen", App.Scene);
        }
    }

    /// <summary>A new player, who goes straight into the tutorial chapter.</summary>
    private static App Tutorial(App app)
    {
        // Without the GO_TUTORIAL change Reading makes, a new player goes straight into the
        // tutorial chapter; up to sixty seconds are allowed, and the assertion fails the test if
        // Engine is not reached.
        Assert.True(app.WaitFor(() => App.Scene == "Engine", 60));
        return app.Wait(5);
    }

    [Fact]
    public void APlaceSavedMidChapterSurvivesANewStartAndTheDetailsPlay()
    {
        string dir;
        using (var app = Tutorial(new App()))
        {
            Taps(app, 4).Do("set UserInputViewer[0].InputField.value Mirela").Do("call UserInputViewer[0].Submit").Wait(3);
            Assert.Contains("Call me Mirela.", App.Labels());
            app.Do("quit");
            // The second App is given the first one's data directory, so what the first saved
            // before "quit" is all that carries over.
            dir = App.DataDir;
        }
        using (var app = new App(dir))
        {
            Assert.True(app.WaitFor(() => App.Scene == "HomeScreen"));
            Open(app.Wait(5), Book);
            Assert.Equal("Engine", App.Scene);
            // The name typed before quitting comes back in the bookmark's variables, and the
            // chapter resumes past its opening line.
            Assert.Equal("Mirela", VisnovSaveManager.BookmarkData.GetVariable("name").StringValue);
            Assert.DoesNotContain("It is raining over the old town.", App.Labels());
        }
    }

    [Fact]
    public void ARestartAfterReadingStartsAtTheChaptersFirstLine()
    {
        // Tutorial, the path to the order and the twelve seconds in which the timed choice falls
        // to its default leave the player at the coat question.
        using (var app = ToOrder(Tutorial(new App())).Wait(12))
        {
            Assert.Contains("Which coat?", App.Labels());
            app.Do("call VNMenuViewer[0].BackToHome").Wait(10);
            Assert.Equal("HomeScreen", App.Scene);
            // RestartChapter takes the place of PlayBook: the chapter starts from its first line
            // and the coat question is gone.
            app.Do("call DetailViewer[0].SetUpDetail " + Book).Wait(1).Do("call DetailViewer[0].RestartChapter").Wait(20);
            Assert.Equal("Engine", App.Scene);
            Assert.Contains("It is raining over the old town.", App.Labels());
            Assert.DoesNotContain("Which coat?", App.Labels());
        }
    }

    [Fact]
    public void AFreeImageChoiceGoesOnAfterARefusedPremiumOne()
    {
        using (var app = Reading())
        {
            // Jumps straight to the chapter's Coat block instead of reading up to it.
            app.Do("call VisnovController[0].PlayBlock Coat").Wait(3);
            ShopTests.Player().FreeGem = 0;                                               // the server answers 7006 to the blue coat
            app.Do("call ImageChoicesItem[2].SelectItem").Do("call ImageChoicesViewer[0].ChooseItem").Wait(3);
            Assert.True(ChoiceErrorViewer.Instance.Container.activeSelf);
            // After the refusal the second image choice is taken, and the "Pick a look" label must
            // be on screen.
            app.Do("call ImageChoicesItem[1].SelectItem").Do("call ImageChoicesViewer[0].ChooseItem").Wait(5);
            Assert.Contains("Pick a look", App.Labels());
        }
    }

    [Fact]
    public void TheLogOpenedWhileTheChaptersEndIsSavedKeepsNoRowsOfTheClearedLog()
    {
        using (var app = Reading("bookNightTrain"))
        {
            // The log is updated once mid-chapter and again right after Continue, while the end of
            // the chapter is being saved; the test passes only if that raises no engine error and
            // the app gets home.
            Taps(app, 1).Do("call LogViewer[0].UpdateLog").Wait(1);
            app.Do("call ChoiceItem[0].OnChoiceClicked").Wait(3);
            Taps(app, 2).Do("call EndChapterViewer[0].ClickContinue").Do("call LogViewer[0].UpdateLog").Wait(20);
            Assert.Empty(EngineLoop.Errors);
            Assert.Equal("HomeScreen", App.Scene);
        }
    }

    [Fact]
    public void AVariableSetBeforeARestartStartsAgainFromTheBooksValue()
    {
        using (var app = ToOrder(Reading()))
        {
            app.Do("call ChoiceItem[0].OnChoiceClicked").Wait(8);                      // Coffee: score + 1
            Assert.Equal(1, VisnovSaveManager.BookmarkData.GetVariable("score").IntValue);
            app.Do("call VNMenuViewer[0].BackToHome").Wait(10);
            // Restarting must bring score back to the book's own value, 0, not the 1 that Coffee
            // set.
            app.Do("call DetailViewer[0].SetUpDetail " + Book).Wait(1).Do("call DetailViewer[0].RestartChapter").Wait(20);
            Assert.Contains("It is raining over the old town.", App.Labels());
            Assert.Equal(0, VisnovSaveManager.BookmarkData.GetVariable("score").IntValue);
        }
    }

    [Fact]
    public void ABookmarkThatFailsToLoadShowsTheErrorAndItsRetryGoesOn()
    {
        using (var app = Reading())
        {
            app.Do("call VNMenuViewer[0].BackToHome").Wait(10);
            // No wait follows PlayBook, so the next line can watch AssetsManager.Book go null
            // while the book is being fetched.
            app.Do("call DetailViewer[0].SetUpDetail " + Book).Wait(1).Do("call DetailViewer[0].PlayBook");
            Assert.True(app.WaitFor(() => AssetsManager.Book == null));                // get_book is on its way
            string map = Environment.GetEnvironmentVariable("UNITY_URL_MAP");
            // Only the api.example entry is redirected, from App.Port to port 9, and only for the
            // five-second wait; the other hosts keep their mapping.
            Environment.SetEnvironmentVariable("UNITY_URL_MAP", map.Replace("api.example/=http://127.0.0.1:" + App.Port, "api.example/=http://127.0.0.1:9"));
            try { app.Wait(5); }                                                        // get_bookmark finds no server
            finally { Environment.SetEnvironmentVariable("UNITY_URL_MAP", map); }
            Assert.True(ErrorViewer.Instance.Container.activeSelf);
            // Retry runs with the map restored and has to reach the Engine scene.
            app.Do("call ErrorViewer[0].ClickRetry").Wait(20);
            Assert.Equal("Engine", App.Scene);
        }
    }

    [Fact]
    public void APortraitsFacePositionIsReadTheSameOnACommaDecimalDevice()
    {
        using (var app = Reading())
        {
            // Written into the book's files for Anna's anna_casual portrait before her first line
            // is shown.
            File.WriteAllText(Path.Combine(App.DataDir, "GameAssets", Book, "Characters", "Anna", "anna_casual", "EyesPosition.txt"), "12.5 -40");
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE a '.' is a group separator, so a culture-sensitive parse of "12.5" gives
            // 125; the assertion requires exactly 12.5 and -40.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { Taps(app, 1); }                                                      // Anna's first line loads her portrait
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Contains(EngineLoop.Live(typeof(FaceAnimator)).Cast<FaceAnimator>(), f => f.EyesPosition.localPosition.x == 12.5f && f.EyesPosition.localPosition.y == -40f);
        }
    }

    // ---- the flowchart's rules, on the app's own Flowchart and VisnovController ----

    /// <summary>Plays inline tokens with the given variables; returns the dialogs said and whether the chapter ended.</summary>
    private static List<string> Play(string tokens, string vars, out bool ended)
    {
        EngineLoop.Reset();
        // Tokens are written with single quotes and turned into double quotes here, so a dialog
        // may not contain an apostrophe of its own.
        var chapter = JsonConvert.DeserializeObject<Chapter>("{\"Id\":\"c1\",\"TokenList\":[" + tokens.Replace('\'', '"') + "]}");
        AssetsManager.Chapter = chapter;
        // The chapter starts from an empty state and from the variables in vars, which the
        // SetVariable handler below changes through VisnovSaveManager.
        VisnovSaveManager.BookmarkData = new BookmarkData { StateData = new VisnovStateData(), TempVar = JsonConvert.DeserializeObject<List<Variable>>(vars.Replace('\'', '"')) };
        var go = new GameObject("Engine");
        var vn = go.AddComponent<VisnovController>();
        vn.Flowchart = go.AddComponent<Flowchart>();
        vn.Flowchart.CreateFlowchart(chapter);
        var audio = go.AddComponent<AudioManager>();                                 // the end of a chapter stops the sounds
        // Every public AudioSource field of the AudioManager gets its own source on the same
        // object, found by reflection.
        foreach (var f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioSource))) f.SetValue(audio, go.AddComponent<AudioSource>());
        var said = new List<string>();
        bool end = false;
        // Each Say records its dialog and advances at once, with no UI or tap.
        vn.OnSayExecuted += s => { said.Add(s.Dialog); vn.PlayNextCommand(); };
        vn.OnSetVariable += v => { VisnovSaveManager.SetVariable(v); vn.PlayNextCommand(); };
        vn.OnChapterEnded += () => end = true;
        vn.PlayBlock(vn.Flowchart.FirstBlock);
        // ended is read as soon as PlayBlock returns, so only a chapter end reached inside that
        // call, through the handlers' chained PlayNextCommand calls, counts.
        ended = end;
        return said;
    }

    private static string Say(string text, string block = "Main", bool end = false)
    {
        return "{'Type':'Say','BlockName':'" + block + "','CharacterName':'[Narration]','ExpressionName':'default','Dialog':'" + text + "','IsEndChapter':" + (end ? "true" : "false") + "}";
    }

    private static string If(int level, string name, int varType, int op, string value)
    {
        // value is a raw JSON fragment such as "'IntValue':5"; VarType uses the codes seen in Vars
        // below: 0 for a string, 1 for an int, 2 for a bool.
        return "{'Type':'If','BlockName':'Main','IndentLevel':" + level + ",'VariableName':'" + name + "','VarType':" + varType + ",'OperatorType':" + op + "," + value + "}";
    }

    private static string Mark(string type, int level, bool end = false)
    {
        // Builds an Else or End marker; the tests pair each marker with the If of the same
        // IndentLevel.
        return "{'Type':'" + type + "','BlockName':'Main','IndentLevel':" + level + ",'IsEndChapter':" + (end ? "true" : "false") + "}";
    }

    /// <summary>
    /// Starting values: score 3, name "Anna", brave true.
    /// </summary>
    private const string Vars = "[{'Name':'score','Type':1,'IntValue':3},{'Name':'name','Type':0,'StringValue':'Anna'},{'Name':'brave','Type':2,'BoolValue':true}]";

    [Theory]
    [InlineData(3, "outer,inner-true,after")]
    [InlineData(5, "outer,inner-false,after")]
    [InlineData(9, "outer-false")]
    public void IfElseEndChooseTheirBranchAtEachLevel(int score, string expected)
    {
        // If score <= 5 { say outer; If score == 3 {inner-true} Else {inner-false} End; say after } Else { outer-false } End(end of chapter)
        string tokens = string.Join(",", If(0, "score", 1, 4, "'IntValue':5"), Say("outer"), If(1, "score", 1, 0, "'IntValue':3"),
            Say("inner-true"), Mark("Else", 1), Say("inner-false"), Mark("End", 1), Say("after"), Mark("Else", 0), Say("outer-false"), Mark("End", 0, true));
        // Only the score entry holds 'IntValue':3, so the replace sets score to the theory's
        // value. With 5 the outer test holds and the inner one fails, giving outer, inner-false,
        // after; with 9 only outer-false is said. The last End carries IsEndChapter and is reached
        // on every path.
        List<string> said = Play(tokens, Vars.Replace("'IntValue':3", "'IntValue':" + score), out bool ended);
        Assert.Equal(expected, string.Join(",", said));
        Assert.True(ended);
    }

    [Fact]
    public void StringAndBoolConditionsAndJumpsFollowTheVariables()
    {
        // name equals "Anna", so the first If is skipped and "not anna" is never said; the
        // SetVariable then assigns brave false, the second If holds and the Jump leaves Main for
        // Shy before "brave" is reached.
        string tokens = string.Join(",", If(0, "name", 0, 1, "'StringValue':'Anna'"), Say("not anna"), Mark("End", 0),
            "{'Type':'SetVariable','BlockName':'Main','VarName':'brave','VarType':2,'Operator':0,'BoolValue':false}",
            If(0, "brave", 2, 0, "'BoolValue':false"), "{'Type':'Jump','BlockName':'Main','TargetRoute':'Shy'}", Mark("End", 0),
            Say("brave", "Main", true), Say("shy", "Shy", true));
        List<string> said = Play(tokens, Vars, out bool ended);
        Assert.Equal(new[] { "shy" }, said);
        Assert.True(ended);
    }

    [Theory]
    [InlineData(0, 4, 4)]
    [InlineData(1, 4, 7)]
    [InlineData(2, 4, -1)]
    [InlineData(3, 4, 12)]
    [InlineData(4, 2, 1)]
    public void SetVariableAppliesItsOperatorToInts(int op, int value, int expected)
    {
        VisnovSaveManager.BookmarkData = new BookmarkData { TempVar = JsonConvert.DeserializeObject<List<Variable>>(Vars.Replace('\'', '"')) };
        // Score starts at 3, so the five cases read: set 4 gives 4, add 4 gives 7, subtract 4
        // gives -1, multiply by 4 gives 12, and divide by 2 gives 1 in integer arithmetic;
        // Operator 0 on the string and bool assigns.
        VisnovSaveManager.SetVariable(new SetVariable { VarName = "score", VarType = 1, Operator = op, IntValue = value });
        VisnovSaveManager.SetVariable(new SetVariable { VarName = "name", VarType = 0, Operator = 0, StringValue = "Bo" });
        VisnovSaveManager.SetVariable(new SetVariable { VarName = "brave", VarType = 2, Operator = 0, BoolValue = false });
        Assert.Equal(expected, VisnovSaveManager.BookmarkData.GetVariable("score").IntValue);
        Assert.Equal("Bo", VisnovSaveManager.BookmarkData.GetVariable("name").StringValue);
        Assert.False(VisnovSaveManager.BookmarkData.GetVariable("brave").BoolValue);
    }

    // ---- listeners and viewers, on commands added to the open chapter ----

    /// <summary>The chapter at its name prompt, where nothing else runs; the tokens become blocks of it and the first is played.</summary>
    private static App Inline(string tokens)
    {
        // The chapter's own flowchart gets the new blocks and the block of the first command is
        // played; callers do their own waiting.
        App app = Taps(Reading(), 3);
        var chapter = JsonConvert.DeserializeObject<Chapter>("{\"Id\":\"c1\",\"TokenList\":[" + tokens.Replace('\'', '"') + "]}");
        VisnovController.Instance.Flowchart.CreateFlowchart(chapter);
        return app.Do("call VisnovController[0].PlayBlock " + chapter.CommandList[0].BlockName);
    }

    private static string Line(string text)
    {
        // Uses block T, the block every Inline test puts its commands in, so Line entries follow
        // the commands before them.
        return "{'Type':'Say','BlockName':'T','CharacterName':'[Narration]','ExpressionName':'default','Dialog':'" + text + "'}";
    }

    [Fact]
    public void MusicPlayedWithoutAFadeDuringACrossfadeKeepsPlaying()
    {
        // Three PlayBGM commands for the same sound: the second starts a two-second fade and the
        // third, with no fade, arrives while it runs; four seconds later the music source must be
        // playing a clip.
        string tokens = string.Join(",", new[] { 0, 2, 0 }.Select(fade => "{'Type':'PlayBGM','BlockName':'T','SoundId':'bgm_rain','IsLoop':true,'FadeDuration':" + fade + "}"));
        using (var app = Inline(tokens).Wait(4))
        {
            Assert.True(AudioManager.Instance.BGMSource.isPlaying && AudioManager.Instance.BGMSource.clip != null);
        }
    }

    [Fact]
    public void ABackgroundMovedUpGoesOn()
    {
        // After a one-second move upward, the following line must be on screen within three
        // seconds.
        using (var app = Inline("{'Type':'MoveBG','BlockName':'T','To':'up','Duration':1}," + Line("The sky clears.")).Wait(3))
        {
            Assert.Contains("The sky clears.", App.Labels());
        }
    }

    [Fact]
    public void AWaitTagPausesForItsSecondsWhateverTheCulture()
    {
        using (var app = Inline(Line("Wait[w=0.5] for it.")))
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");              // a device that writes 0,5
            // The label must read "Wait for it.", with the tag removed, within three seconds; a
            // culture-sensitive parse of "0.5" under de-DE gives 5, longer than that window.
            try { app.Wait(3); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Contains("Wait for it.", App.Labels());
        }
    }

    [Fact]
    public void FastForwardToggledWhileAChatOpensOrClosesAdvancesOnce()
    {
        string tokens = "{'Type':'StartChat','BlockName':'T','PopUpText':'Hi','ChatTitle':'Anna','ShowNotif':false}," + Line("One.") + ","
            + "{'Type':'EndChat','BlockName':'T'}," + Line("Two.") + "," + Line("Three.");
        // The 0.1-second wait puts the first fast-forward toggle inside the chat's opening; after
        // the two taps below, the second toggle falls inside its closing.
        using (var app = Inline(tokens).Wait(0.1f))
        {
            app.Do("call VisnovController[0].StartFastForward").Do("call VisnovController[0].StopFastForward").Wait(3);
            Assert.Contains("One.", App.Labels());                                     // not "Two." at once
            app.Do("tap").Wait(1).Do("tap").Wait(0.1f);                                // the chat closes
            app.Do("call VisnovController[0].StartFastForward").Do("call VisnovController[0].StopFastForward").Wait(3);
            Assert.Contains("Two.", App.Labels());
            // Each toggle may advance one line at most: "Two." shows but "Three." does not.
            Assert.DoesNotContain("Three.", App.Labels());
        }
    }

    [Fact]
    public void FastForwardAfterAVideoCallLineDoesNotAdvanceAgain()
    {
        string tokens = "{'Type':'SayVideoCall','BlockName':'T','CharacterName':'Anna','ExpressionName':'smile','Dialog':'Hello?','Position':'caller'},"
            + "{'Type':'UserInput','BlockName':'T','VariableName':'name','Description':'Your name again'}," + Line("After the call.");
        using (var app = Inline(tokens).Wait(3))
        {
            // The tap moves past the video-call line to the name prompt; fast-forward toggled
            // there must leave the prompt waiting for input instead of reaching the next line.
            app.Do("tap").Wait(2);
            Assert.Contains("Your name again", App.Labels());
            app.Do("call VisnovController[0].StartFastForward").Do("call VisnovController[0].StopFastForward").Wait(2);
            Assert.DoesNotContain("After the call.", App.Labels());
        }
    }

    [Fact]
    public void AFlowchartMadeAgainForTheNextChapterStartsAtItsFirstBlock()
    {
        // The test takes VisnovController.Instance to be the controller Play built, whose Say
        // handler still writes to said, so the second chapter's line goes to the same list.
        List<string> said = Play(Say("one", "Intro", true), Vars, out _);
        Flowchart chart = VisnovController.Instance.Flowchart;
        // After ReInit and CreateFlowchart for c2, FirstBlock must be c2's Main block, not the
        // earlier Intro.
        chart.ReInit();
        chart.CreateFlowchart(JsonConvert.DeserializeObject<Chapter>("{\"Id\":\"c2\",\"TokenList\":[" + Say("two", "Main", true).Replace('\'', '"') + "]}"));
        VisnovController.Instance.PlayBlock(chart.FirstBlock);
        Assert.Equal(new[] { "one", "two" }, said);
    }
}

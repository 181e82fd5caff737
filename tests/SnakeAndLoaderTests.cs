/*
 * Drives the Snake scene through the engine host's frame clock and the Commands text interface,
 * checking moves, turns, eating, growing and death, and separately checks HTTPLoader against a
 * local HttpListener. Start loads the scene and parks every board block at (7,7), away from the
 * cells these moves pass through, so no food or obstacle changes the path. Step advances time
 * until one move is due, and Put places a chosen block prefab on a chosen cell. Step and Put both
 * need the snake field set first.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SelbeRio.Data;
using SelbeRio.Games.Snake;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

public class SnakeAndLoaderTests : FreshWorld {

    private Snake snake;

    /// <summary>
    /// Moving every generated block to (7,7) keeps food and obstacles off column 4 and row 3, where
    /// these tests steer the head.
    /// </summary>
    private void Start() {
        Load("Snake");
        snake = Object.FindObjectOfType<Snake>();
        foreach (SnakeBlock b in snake.blocks) {
            b.position = new Point(7, 7);
        }
    }

    /// <summary>
    /// The 0.05 s of slack makes sure the move interval has passed. With a speed of 0.2 s, for
    /// example, it runs 0.25 s.
    /// </summary>
    private void Step() {
        EngineHost.Run(snake.moveSpeedInSeconds + 0.05f);
    }

    /// <summary>
    /// Clones the prefab at that index of blocksToGenerate and adds it to snake.blocks so the game
    /// counts it as on the board. Index 1 is used as a block the snake cannot eat.
    /// </summary>
    private void Put(int block, Point at) {
        SnakeBlock placed = Object.Instantiate(snake.blocksToGenerate[block]);
        placed.position = at;
        snake.blocks.Add(placed);
    }

    [Fact]
    public void SnakeMovesAndTurnsWithKeysAndOnScreenButtons() {
        Start();
        // The snake starts with three segments and its head at (4,4). After one Step the head is
        // at (4,3) and parented under row4/cell3, so the first coordinate picks the row and the
        // second the cell.
        Assert.Equal(new Point(4, 4), snake.snake[0].position);
        Assert.Equal(3, snake.snake.Count);
        Assert.True(EngineHost.FindPath("Snake/up").activeSelf);
        Step();
        Assert.Equal(new Point(4, 3), snake.snake[0].position);
        Assert.Same(EngineHost.FindPath("Snake/grid/row4/cell3").transform, snake.snake[0].transform.parent);

        // D leaves the heading as it was, so the head goes on to (4,2). W then takes it to row 3
        // at (3,2), and the on-screen right button moves it to (3,3).
        new Commands(System.IO.TextWriter.Null).Run("key D");
        Step();
        Assert.Equal(new Point(4, 2), snake.snake[0].position);

        new Commands(System.IO.TextWriter.Null).Run("key W");
        Step();
        Assert.Equal(new Point(3, 2), snake.snake[0].position);

        new Commands(System.IO.TextWriter.Null).Run("click Snake/right");
        Step();
        Assert.Equal(new Point(3, 3), snake.snake[0].position);
    }

    [Fact]
    public void SnakeEatsTheFoodItDrawsAndGrowsThenDiesAtTheWall() {
        // Seed 1 puts the first food at (0,3), which is asserted before the path depends on it.
        UnityEngine.Random.InitState(1);
        Load("Snake");
        snake = Object.FindObjectOfType<Snake>();
        Assert.True(snake.blocks[0].eatable);
        Assert.Equal(new Point(0, 3), snake.blocks[0].position);
        // The first Step reaches (4,3). After W, four Steps climb column 3 to the food at (0,3),
        // so the snake has grown to 4. One more Step leaves the board, killing it while the head
        // stays at (0,3).
        Step();
        new Commands(System.IO.TextWriter.Null).Run("key W");
        for (int i = 0; i < 4; i++) {
            Step();
        }
        Assert.Equal(4, snake.snake.Count);
        Assert.Equal(new Point(0, 3), snake.snake[0].position);
        Assert.False(snake.isDead);

        Step();
        Assert.True(snake.isDead);
        Assert.Equal(new Point(0, 3), snake.snake[0].position);
    }

    [Fact]
    public void SnakeDiesOnABlockItCannotEat() {
        Start();
        // The uneatable block sits on the first cell the head would enter, so the snake dies
        // without moving off (4,4).
        Put(1, new Point(4, 3));
        Step();
        Assert.True(snake.isDead);
        Assert.Equal(new Point(4, 4), snake.snake[0].position);
    }

    /// <summary>
    /// An empty component that exists only to run coroutines.
    /// </summary>
    private class Host : MonoBehaviour { }

    [Fact]
    public void HttpLoaderHandsOnContentOrError() {
        HttpListener server = new HttpListener();
        // A listener on port 0 gets a free port from the system. It is stopped so HttpListener can
        // take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        // Answers exactly two requests, both with the body "hello": "/ok" gets 200 and any other
        // path gets 404.
        Thread serving = new Thread(() => {
            for (int i = 0; i < 2; i++) {
                HttpListenerContext context = server.GetContext();
                byte[] body = Encoding.UTF8.GetBytes("hello");
                context.Response.StatusCode = context.Request.Url.AbsolutePath == "/ok" ? 200 : 404;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });
        serving.Start();
        Host host = new GameObject("host").AddComponent<Host>();
        HTTPLoader.HTTPResult ok = null, missing = null;
        HTTPLoader first = new HTTPLoader("http://127.0.0.1:" + port + "/ok");
        first.LoadComplete += (loader, result) => ok = result;
        HTTPLoader second = new HTTPLoader("http://127.0.0.1:" + port + "/missing");
        second.LoadComplete += (loader, result) => missing = result;
        host.StartCoroutine(first.load());
        host.StartCoroutine(second.load());

        // Allows up to 600 frames with 5 ms sleeps for both callbacks to fire. If one never fires
        // its result stays null and the asserts fail.
        for (int i = 0; i < 600 && (ok == null || missing == null); i++) {
            EngineHost.Frame();
            Thread.Sleep(5);
        }
        server.Stop();

        // A 404 passes on no body: content is empty and error holds the status, while a success
        // leaves error empty.
        Assert.Equal("hello", ok.content);
        Assert.Equal(string.Empty, ok.error);
        Assert.Equal(string.Empty, missing.content);
        Assert.Contains("404", missing.error);
    }
}

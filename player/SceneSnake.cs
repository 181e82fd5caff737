/*
 * Registers the "Snake" builder. It makes the camera, a root carrying the Snake component, an 8 x
 * 8 grid of empty cells, inactive prefabs for the body, food and rock, the head and four clickable
 * direction buttons. It then wires all of these into the Snake fields. Build.Done activates the
 * camera and root only once every field is set.
 */
using System.Collections.Generic;
using SelbeRio.GameUtil;
using SelbeRio.Games.Snake;
using SelbeRio.Visual;
using UnityEngine;

public static partial class Scenes {

    /// <summary>
    /// The initializer runs Add while Scenes is being statically initialized, which puts the
    /// builder into Scenes.All. The bool itself is not read.
    /// </summary>
    private static readonly bool snakeScene = Add("Snake", SnakeScene);

    /// <summary>An 8 x 8 grid, the head, the body prefab, food and rock blocks, four direction buttons.</summary>
    public static void SnakeScene() {
        Build.Camera();
        GameObject root = Build.Root("Snake");
        Snake snake = root.AddComponent<Snake>();

        GameObject gridObject = Build.Child(root, "grid");
        GridRep grid = gridObject.AddComponent<GridRep>();
        grid.gridRows = new MultiDimensionalGameObjectArray[8];
        for (int x = 0; x < 8; x++) {
            GameObject row = Build.Child(gridObject, "row" + x);
            grid.gridRows[x] = new MultiDimensionalGameObjectArray(8);
            for (int y = 0; y < 8; y++) {
                // Columns run from x -3.5 to 3.5 and rows from y 3.5 down to -3.5, so row 0 is at
                // the top: cell [0][0] sits at (-3.5, 3.5) and cell [7][7] at (3.5, -3.5).
                grid.gridRows[x][y] = Build.Child(row, "cell" + y, y - 3.5f, 3.5f - x);
            }
        }

        // The prefab root is not in the roots list, so Done leaves it, and the blocks and body
        // under it, inactive.
        GameObject prefabs = Build.Prefabs();
        SnakeBlock food = Build.Picture(prefabs, "food").AddComponent<SnakeBlock>();
        food.eatable = true;
        SnakeBlock rock = Build.Picture(prefabs, "rock").AddComponent<SnakeBlock>();

        // The snake list starts with only the head.
        snake.snake = new List<SnakeElement> { Build.Picture(root, "head").AddComponent<SnakeHead>() };
        snake.snakeBodyPrefab = Build.Picture(prefabs, "body").AddComponent<SnakeElement>();
        snake.blocksToGenerate = new List<SnakeBlock> { food, rock };
        snake.blockGenerationMode = Snake.BlockGeneratioModes.ONE_BY_ONE;
        snake.moveSpeedInSeconds = 0.5f;
        snake.startPosition = new Point(4, 4);
        snake.startElementCount = 2;
        snake.grid = grid;

        string[] names = { "left", "right", "up", "down" };
        // Pairs of (x, y) matching names by index, which forms a cross around (-6.5, -1): left
        // (-7.5, -1), right (-5.5, -1), up (-6.5, 0), down (-6.5, -2).
        float[,] places = { { -7.5f, -1 }, { -5.5f, -1 }, { -6.5f, 0 }, { -6.5f, -2 } };
        snake.mobileInputIndicators = new SnakeMobileInputButton[4];
        for (int i = 0; i < 4; i++) {
            SnakeMobileInputButton button = Build.Picture(root, names[i], places[i, 0], places[i, 1], true).AddComponent<SnakeMobileInputButton>();
            // The direction is the enum value at index i, so the names array must follow the
            // Direction enum's order.
            button.buttonDirection = (SnakeMobileInputButton.Direction)i;
            snake.mobileInputIndicators[i] = button;
        }
        Build.Done();
    }
}

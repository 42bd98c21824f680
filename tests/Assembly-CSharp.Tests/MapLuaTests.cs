using System;
using System.Linq;
using Pathfinding;
using Pathfinding.RVO;
using SLua;
using UnityEngine;
using Xunit;

/// <summary>Lua code using the map through its wrappers, as a Lua plugin does.</summary>
public class MapLuaTests : EngineTest
{
    readonly LuaSvr svr = new LuaSvr();

    public MapLuaTests() { svr.init(null, null); }

    public override void Dispose()
    {
        base.Dispose();
        svr.luaState.Dispose();
    }

    /// <summary>
    /// Looks a global up by name; a name that is not a Lua function fails here rather than inside
    /// Lua.
    /// </summary>
    object Call(string f, params object[] args) => ((LuaFunction)svr.luaState[f]).call(args);

    [Fact]
    public void LuaFindsTheMapPartsWalksAHeroWatchesItAndSetsAgentsAndConstraints()
    {
        var map = MapTests.MakeMap();
        var hero = MapTests.MakeHero(new Vector3(2, 0, 2));
        var renderer = MapTests.Child(hero.transform, "renderer").gameObject.AddComponent<SMapCharactorRenderer>();
        var detecter = hero.gameObject.AddComponent<TransformDetecter>();
        var rvo = new GameObject("agent").AddComponent<RVOController>();
        // pcall catches the error from writing a read-only field, and select(2, ...) keeps its
        // message. A {'+=', f} or {'-=', f} table adds or removes a handler instead of replacing
        // the delegate.
        svr.luaState.doString(@"
            function setup(hero, renderer, detecter)
                local map = SMapGenerater.Instance
                local readOnly = select(2, pcall(function() map.sizeX3D = 5 end))
                seen, moves = {}, 0
                local function note(s) return function() seen[#seen + 1] = s end end
                hero.onPathUpdate = function(path)
                    seen[#seen + 1] = 'path ' .. #path
                    hero:Sync(path, hero.physicPosition, 0, hero.speed, 0)
                end
                hero.OnMoveStartAction = note('start')
                hero.OnTargetReachedAction = {'+=', note('reached')}
                countMove = function() moves = moves + 1 end
                detecter.onMove = countMove
                detecter.onRotate = note('rotate')
                renderer:UpdateHeightOffset(2)
                return map, map.aStar, map.mapRenderer, map.pathMesh, map.tileHandler, map.sizeX3D, SMapGenerater.MapSize2D().x, readOnly
            end
            function walk(hero, target) return hero:MoveTo(target) end
            function arrived(hero, renderer, detecter)
                detecter.onMove = {'-=', countMove}
                return hero.isMoving, hero.physicPosition.x, moves, renderer.heightOffset, renderer:RealPosition().z, table.concat(seen, ', ')
            end
            function agents(rvo, node)
                local NN = Pathfinding.NNConstraint
                local c = NN()
                c.walkable = false
                local unwalkableOnly = c:Suitable(node)
                c.constrainWalkability = false
                c.graphMask = 2
                rvo.maxSpeed = 2
                rvo.layer = 2
                rvo.mask = 9
                rvo:Move({x = 5, y = 0, z = 0})
                return unwalkableOnly, c:Suitable(node), c:SuitableGraph(0, nil), c:SuitableGraph(1, nil), NN.None.constrainWalkability, NN.Default.walkable
            end
            function agentMoved(rvo) return rvo.position.x, rvo.velocity.x, rvo.layer, rvo.mask end");

        var parts = (object[])Call("setup", hero, renderer, detecter);
        // Lua numbers come back as double, so the size reads 10.0.
        Assert.Equal(new object[] { map, map.aStar, map.mapRenderer, map.pathMesh, map.tileHandler, 10.0 }, parts.Take(6));
        Assert.Equal(14.142, (double)parts[6], 3);
        Assert.Contains("field sizeX3D of SMapGenerater can not be set", (string)parts[7]);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(true, Call("walk", hero, (Vector2)MapTests.To2D(6, 0, 2)));
        Run(2.2f);
        var after = (object[])Call("arrived", hero, renderer, detecter);
        Assert.Equal(false, after[0]);
        Assert.Equal(6, (double)after[1], 3);
        MapTests.Near(MapTests.To2D(6, 0, 2), hero.transform.position);
        Assert.Equal("rotate, path 1, start, reached", after[5]);
        // onMove fires on the frames the hero moves, so the count depends on the frame step and
        // only a range holds.
        Assert.InRange((double)after[2], 50, 120);
        Assert.Equal(2.0, after[3]);
        Assert.Equal(renderer.transform.position.y, (double)after[4], 3);
        // A height offset of 2 lowers z by 3 per unit: y - 6.
        Assert.Equal(renderer.transform.position.y - 6, renderer.transform.position.z, 3);
        hero.transform.localPosition += Vector3.one;
        PlayerLoop.Tick(0.02f);
        // After the '-=' in arrived, moving the hero adds nothing to the count.
        Assert.Equal(after[2], svr.luaState["moves"]);

        var constraints = (object[])Call("agents", rvo, new GraphNode());
        // graphMask 2 has only bit 1 set, so graph 0 is rejected and graph 1 accepted.
        Assert.Equal(new object[] { false, true, false, true, false, true }, constraints);
        Run(0.5f);
        var moved = (object[])Call("agentMoved", rvo);
        // Move asks for 5 along x but maxSpeed caps it at 2, so 0.5 s moves it 1.
        Assert.Equal(1, (double)moved[0], 3);
        Assert.Equal(new object[] { 2.0, 2.0, 9.0 }, moved.Skip(1));
        // Layer 2 set from Lua reads back in C# as RVOLayer.DefaultObstacle.
        Assert.Equal(RVOLayer.DefaultObstacle, rvo.layer);
    }
}

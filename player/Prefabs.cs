// The prefabs the scripts load with Resources.Load, built as the Unity editor would have saved them.
// Art is blank placeholders; particle systems only hold their state.
using System;
using UnityEngine;
using static Build;

static class Prefabs
{
    public static void Register()
    {
        for (int n = 1; n <= 15; n++)
        {
            string explode = "explode_" + n, tail = "tail_" + n;
            Engine.RegisterPrefab("explode/" + explode, () => Particles(explode));
            Engine.RegisterPrefab("tail/" + tail, () => Particles(tail));
        }
        Engine.RegisterPrefab("Pref/nLoadingPref", () =>
        {
            GameObject go = Obj("nLoadingPref");
            go.Add<LoadingPref>("loadingUISpr", Obj("LoadingSprite", go).Add<UI2DSprite>("sprite2D", Blank("loading")));
            return go;
        });
        Engine.RegisterPrefab("Pref/QuitPref", () =>
        {
            GameObject go = Obj("QuitPref");
            Label("QuitLabel", go, "No internet connection.");
            return go;
        });
        Engine.RegisterPrefab("Pref/ShopPref", ShopPref);
        RankPrefabs.Register();
        ShopPrefabs.Register();
    }

    public static GameObject Particles(string name)
    {
        GameObject go = Obj(name);
        go.Add<ParticleSystem>();
        return go;
    }

    static GameObject ShopPref()
    {
        GameObject go = Obj("ShopPref");
        Label("ShopTitle", go, "SHOP");
        ShopView shop = go.Add<ShopView>();
        foreach (string field in new[] { "key10", "key30", "undo10", "undo30", "hammer10", "hammer30", "magicstick10", "magicstick30" })
        {
            Set(shop, field + "Label", Label(field + "Price", go));
            Set(shop, field + "CntLabel", Label(field + "Count", go));
        }
        Set(shop, "specialPackLabel", Label("specialPackPrice", go));
        Set(shop, "adsPackLabel", Label("adsPackPrice", go));
        foreach (ProductID id in Enum.GetValues(typeof(ProductID)))
            Button("Buy" + id, go, "shop_" + id.ToString().ToLower()).gameObject.Add<IAPInfo>("itemProductID", id);
        Button("ShopCloseButton", go, "common_close");
        return go;
    }
}

/*
 * Exposes three in-app purchase data classes and one enum to Lua scripts through SLua bindings.
 * Lua invokes each wrapper's static callbacks with the native state pointer. A callback reads its
 * arguments from the Lua stack and acts on the wrapped object. It then pushes true as a leading
 * success flag, followed by any result, and returns how many values it pushed. A reg method per
 * class opens the Lua type table, attaches callbacks by name, and finishes with
 * createTypeMetatable, so members must be added before that final call. Exceptions inside the
 * callbacks are caught and passed to the base class's error helper instead of unwinding into
 * native Lua code.
 */
using System;
using SLua;
using UnityEngine.Scripting;
using Lantevan.IAP;

/// <summary>
/// Binds IAPConfigItem, which holds a product ID and a ProductType, to Lua. Preserve keeps Unity's
/// managed code stripping from removing the class and its members.
/// </summary>
[Preserve]
public class Lua_Lantevan_IAP_IAPConfigItem : LuaObject
{
    /// <summary>
    /// MonoPInvokeCallback lets this static method be handed to native Lua as a function pointer
    /// under AOT compilation. Any Lua arguments are ignored. It returns two values: true, then a
    /// new default IAPConfigItem.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int constructor(IntPtr l)
    {
        try
        {
            var item = new IAPConfigItem();
            pushValue(l, true);
            pushValue(l, item);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// checkSelf reads the instance from stack index 1. If that value is not an IAPConfigItem, the
    /// cast throws, and the catch turns it into a Lua error. On success it returns two values: true
    /// and the product ID string.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_productID(IntPtr l)
    {
        try
        {
            var self = (IAPConfigItem)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.productID);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Lua passes the instance at index 1 and the new value at index 2. The field is assigned only
    /// after checkType succeeds, so a bad argument leaves it unchanged. Only the success flag is
    /// pushed, which is why the count is 1.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_productID(IntPtr l)
    {
        try
        {
            var self = (IAPConfigItem)checkSelf(l);
            string v;
            checkType(l, 2, out v);
            self.productID = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// The enum is pushed as its integer value, not as an object. Lua therefore sees the same
    /// numbers that Lua_Lantevan_IAP_ProductType registers under the names InApp and Subs.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_type(IntPtr l)
    {
        try
        {
            var self = (IAPConfigItem)checkSelf(l);
            pushValue(l, true);
            pushEnum(l, (int)self.type);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// checkEnum converts the Lua value at index 2 into ProductType before assignment. A conversion
    /// failure throws inside the try, so type keeps its old value.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_type(IntPtr l)
    {
        try
        {
            var self = (IAPConfigItem)checkSelf(l);
            ProductType v;
            checkEnum(l, 2, out v);
            self.type = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// The order matters. getTypeTable opens the table for the full type name. Each addMember then
    /// attaches a property with its getter and setter, and the true argument marks it as an
    /// instance member. createTypeMetatable closes registration and installs constructor as the
    /// callable that creates new instances.
    /// </summary>
    [Preserve]
    public static void reg(IntPtr l)
    {
        getTypeTable(l, "Lantevan.IAP.IAPConfigItem");
        addMember(l, "productID", get_productID, set_productID, true);
        addMember(l, "type", get_type, set_type, true);
        createTypeMetatable(l, constructor, typeof(IAPConfigItem));
    }
}

/// <summary>
/// Publishes ProductType to Lua as a table of named integers. It needs no callbacks because an enum
/// exposes only values.
/// </summary>
[Preserve]
public class Lua_Lantevan_IAP_ProductType : LuaObject
{
    public static void reg(IntPtr l)
    {
        // getEnumTable leaves the enum's table on the stack for the following addMember calls to
        // fill.
        getEnumTable(l, "Lantevan.IAP.ProductType");
        // These numbers must agree with the ProductType declaration, since get_type and set_type
        // pass the enum as a plain integer.
        addMember(l, 0, "InApp");
        addMember(l, 1, "Subs");
        // Pops the enum table left by getEnumTable. Without this pop the table would stay on the
        // stack after reg returns.
        LuaDLL.lua_pop(l, 1);
    }
}

/// <summary>
/// Binds PurchaseResult to Lua, including two static factories that build it from Google Play
/// purchase data or from an App Store payment transaction.
/// </summary>
[Preserve]
public class Lua_Lantevan_IAP_PurchaseResult : LuaObject
{
    /// <summary>
    /// Returns true plus a new default PurchaseResult. Lua arguments are ignored.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int constructor(IntPtr l)
    {
        try
        {
            var result = new PurchaseResult();
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// This callback is static, so there is no self, and the purchase data sits at stack index 1.
    /// checkType with an explicit type argument converts it to GooglePlayIAP.PurchaseResult.
    /// PurchaseResult.FromGP builds the result, which is returned after the true flag.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int FromGP_s(IntPtr l)
    {
        try
        {
            GooglePlayIAP.PurchaseResult res;
            checkType<GooglePlayIAP.PurchaseResult>(l, 1, out res);
            var result = PurchaseResult.FromGP(res);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Follows the same path as FromGP_s but reads an App Store SKPaymentTransaction from index 1
    /// and passes it to PurchaseResult.FromAppStore.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int FromAppStore_s(IntPtr l)
    {
        try
        {
            Lantevan.IAP.Appstore.SKPaymentTransaction tran;
            checkType<Lantevan.IAP.Appstore.SKPaymentTransaction>(l, 1, out tran);
            var result = PurchaseResult.FromAppStore(tran);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// The Lua name here is productId, spelled differently from productID on IAPConfigItem and
    /// SKUProduct. Scripts must match each registered spelling exactly.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_productId(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.productId);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_productId(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            string v;
            checkType(l, 2, out v);
            self.productId = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_orderId(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.orderId);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_orderId(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            string v;
            checkType(l, 2, out v);
            self.orderId = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_packageName(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.packageName);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_packageName(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            string v;
            checkType(l, 2, out v);
            self.packageName = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_purchaseTime(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.purchaseTime);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// The Lua number at index 2 is read as a long before being stored.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_purchaseTime(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            long v;
            checkType(l, 2, out v);
            self.purchaseTime = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_purchaseState(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.purchaseState);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// purchaseState is bound as a plain int rather than an enum, so this setter accepts any
    /// integer from Lua without a range check.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_purchaseState(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            int v;
            checkType(l, 2, out v);
            self.purchaseState = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_signatureData(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.signatureData);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Stores the string from index 2 unchanged. The binding performs no format or content check.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_signatureData(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            string v;
            checkType(l, 2, out v);
            self.signatureData = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_signature(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.signature);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_signature(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            string v;
            checkType(l, 2, out v);
            self.signature = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// raw is pushed as an object, so the value Lua receives depends on the runtime type of
    /// whatever is stored.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_raw(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.raw);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// checkType&lt;object&gt; accepts any Lua value at index 2, so no type check applies to this
    /// field.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_raw(IntPtr l)
    {
        try
        {
            var self = (PurchaseResult)checkSelf(l);
            object v;
            checkType<object>(l, 2, out v);
            self.raw = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// FromGP_s and FromAppStore_s are added without an explicit name string, so their Lua names
    /// come from the delegates' methods. The property registrations that follow use the instance
    /// flag. All members must be added before createTypeMetatable.
    /// </summary>
    [Preserve]
    public static void reg(IntPtr l)
    {
        getTypeTable(l, "Lantevan.IAP.PurchaseResult");
        addMember(l, FromGP_s);
        addMember(l, FromAppStore_s);
        addMember(l, "productId", get_productId, set_productId, true);
        addMember(l, "orderId", get_orderId, set_orderId, true);
        addMember(l, "packageName", get_packageName, set_packageName, true);
        addMember(l, "purchaseTime", get_purchaseTime, set_purchaseTime, true);
        addMember(l, "purchaseState", get_purchaseState, set_purchaseState, true);
        addMember(l, "signatureData", get_signatureData, set_signatureData, true);
        addMember(l, "signature", get_signature, set_signature, true);
        addMember(l, "raw", get_raw, set_raw, true);
        createTypeMetatable(l, constructor, typeof(PurchaseResult));
    }
}

/// <summary>
/// Binds SKUProduct, a product listing with a title, a price and a locale string, to Lua. Two
/// static factories build it from Google Play SKU details or from an App Store product.
/// </summary>
[Preserve]
public class Lua_Lantevan_IAP_SKUProduct : LuaObject
{
    /// <summary>
    /// Returns true plus a new default SKUProduct. Lua arguments are ignored.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int constructor(IntPtr l)
    {
        try
        {
            var product = new SKUProduct();
            pushValue(l, true);
            pushValue(l, product);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Reads a GooglePlayIAP.SKUDetail from index 1, because static callbacks have no self. It
    /// converts the detail through SKUProduct.FromGP and returns true plus the product.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int FromGP_s(IntPtr l)
    {
        try
        {
            GooglePlayIAP.SKUDetail detail;
            checkType<GooglePlayIAP.SKUDetail>(l, 1, out detail);
            var product = SKUProduct.FromGP(detail);
            pushValue(l, true);
            pushValue(l, product);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Follows the same path as FromGP_s, but converts an App Store SKProduct through
    /// SKUProduct.FromAppStore.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int FromAppStore_s(IntPtr l)
    {
        try
        {
            Lantevan.IAP.Appstore.SKProduct skProduct;
            checkType<Lantevan.IAP.Appstore.SKProduct>(l, 1, out skProduct);
            var product = SKUProduct.FromAppStore(skProduct);
            pushValue(l, true);
            pushValue(l, product);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_title(IntPtr l)
    {
        try
        {
            var self = (SKUProduct)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.title);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_title(IntPtr l)
    {
        try
        {
            var self = (SKUProduct)checkSelf(l);
            string v;
            checkType(l, 2, out v);
            self.title = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Returns the priceLocale string exactly as stored. Any formatting with price is left to the
    /// caller.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_priceLocale(IntPtr l)
    {
        try
        {
            var self = (SKUProduct)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.priceLocale);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_priceLocale(IntPtr l)
    {
        try
        {
            var self = (SKUProduct)checkSelf(l);
            string v;
            checkType(l, 2, out v);
            self.priceLocale = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// price is stored as a float, so the value Lua reads back may differ slightly from what a
    /// script set.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_price(IntPtr l)
    {
        try
        {
            var self = (SKUProduct)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.price);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// The Lua number is narrowed to float on read. For example, a script setting 0.1 stores about
    /// 0.100000001, and the getter returns that value.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_price(IntPtr l)
    {
        try
        {
            var self = (SKUProduct)checkSelf(l);
            float v;
            checkType(l, 2, out v);
            self.price = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// This product ID uses the capital-D spelling productID, matching IAPConfigItem but not
    /// PurchaseResult.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int get_productID(IntPtr l)
    {
        try
        {
            var self = (SKUProduct)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.productID);
            return 2;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    public static int set_productID(IntPtr l)
    {
        try
        {
            var self = (SKUProduct)checkSelf(l);
            string v;
            checkType(l, 2, out v);
            self.productID = v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e)
        {
            return error(l, e);
        }
    }

    /// <summary>
    /// Like the other class registrations, this opens the type table, adds the two static factories
    /// and then four instance properties, and ends with createTypeMetatable using constructor.
    /// </summary>
    [Preserve]
    public static void reg(IntPtr l)
    {
        getTypeTable(l, "Lantevan.IAP.SKUProduct");
        addMember(l, FromGP_s);
        addMember(l, FromAppStore_s);
        addMember(l, "title", get_title, set_title, true);
        addMember(l, "priceLocale", get_priceLocale, set_priceLocale, true);
        addMember(l, "price", get_price, set_price, true);
        addMember(l, "productID", get_productID, set_productID, true);
        createTypeMetatable(l, constructor, typeof(SKUProduct));
    }
}

// The game's enums. Values are those the scripts name, plus the fewest plain ones that give the
// player a choice. Where two scripts name one thing differently, the second name is an alias.

public enum TaxiBrands { Classic, Camaro }

/// <summary>
/// The first member is default(StoreDriverTypes), the driver a new profile owns and selects.
/// Chauffeur saves the selected type as its int, so member order is part of saved profiles.
/// </summary>
public enum StoreDriverTypes { Default, Monir }

/// <summary>
/// Count is a member like the others: Enum.GetNames lists it, so the loading scene makes a cassette
/// clip named Count. Cassette1, the first member, is the new profile's cassette.
/// </summary>
public enum StoreCassetteTypes { Cassette1, Cassette2, Count }

/// <summary>
/// Horn1, the first member, is the new profile's horn. Each name also names a 0.5 s horn clip.
/// </summary>
public enum StoreHornTypes { Horn1, Horn2 }

public enum StoreItemTypes { Driver, Cassette, Horn }

public enum ShopTypes { Iap, Tapsell, Instageram, Telegram }

/// <summary>
/// Each name, Empty included, gets passenger clips in the loading scene, and the ride HUD takes one
/// picture per value, three in all.
/// </summary>
public enum ViatorNames { Empty, Man, Woman }

public enum ViatorStates { None, Idle, NeedTaxi, GoTaxi, ByeTaxi, JumpOut, MissedTaxi }

/// <summary>
/// Off is 0, so a field of this type starts as Off.
/// </summary>
public enum VehicleEngineStates { Off, Starting, On, Out }

/// <summary>
/// An alias shares its value, and the next member counts on from it: Player and Taxi are 0, Public
/// is 1 and Police is 2.
/// </summary>
public enum VehicleTypes { Player, Taxi = Player, Public, Police }

public enum VehicleEventTypes
{
    None, EngineStarted, EngineTurnedOn, EngineTurnedOff, EngineConkedOut, Accident, Exploded,
    DrivingUnsafe, BrokeLaw, LineationPass, RedLightCross, StopViolation, HonkViolation, ViatorReviled,
    /// <summary>
    /// Aliases leave the numbering as it is: NoHonkingEnter and EnterNoHonking are 14,
    /// NoHonkingExit and LeaveNoHonking are 15, and the no-stopping pairs are 16 and 17.
    /// </summary>
    NoHonkingEnter, EnterNoHonking = NoHonkingEnter, NoHonkingExit, LeaveNoHonking = NoHonkingExit,
    NoStoppingEnter, EnterNoStopping = NoStoppingEnter, NoStoppingExit, LeaveNoStopping = NoStoppingExit
}

public enum TaxicabStates { Normal, PoliceCatched, PoliceArrested }

public enum TaxicabEventTypes
{
    /// <summary>
    /// ViatorsHailed, ViatorGetOn and Start are one value, 2, so a switch can hold a case for only
    /// one of them. Likewise ViatorJumpOut and ViatorJump are both 4.
    /// </summary>
    MoneyChanged, HeartChanged, ViatorsHailed, ViatorGetOn = ViatorsHailed, Start = ViatorsHailed,
    ViatorGetOff, ViatorJumpOut, ViatorJump = ViatorJumpOut, ViatorArrived, ViatorScared, ViatorMissed,
    CabinFull, Begged, EmergencyComming, EmergencyPassed, PoliceSeen, PoliceRangeOut, PoliceChasing,
    PoliceCatched, PoliceArrested, PoliceRunAwayed, PickedUpCoin, PickedUpHeart, GameOver
}

public enum PoliceCarStates { None, Standby, Chase, Catch, Arrested, Failed }

public enum RegionTypes { RedLight, NoStopping, NoHonking }

public enum LineationTypes { Barrier, Passer }

/// <summary>
/// RideScene gives Enum.GetNames of this type to the HUD as its fine bill names, so renaming a
/// member changes those names. Name i belongs to value i.
/// </summary>
public enum LawBreakTypes { CrossRedLight, StopViolation, HonkViolation, RunAwayPolice }

/// <summary>
/// None comes last, so the default of this type is Intact, not None.
/// </summary>
public enum HealthConditions { Intact, Crashed, Broken, None }

public enum ObstacleTypes { Bump, Puddle, Cone }

public enum PickupTypes { Coin, Heart }

public enum GiftCategories { Money, Taxi, Driver }

public enum NotifMessageNames
{
    InsufficientMoney, EngineConkedOut, ChangeUserName, BuyCar, SelectCar, SellCar,
    BuyDriver, SelectDriver, BuyCassette, SelectCassette, BuyHorn, SelectHorn
}

public enum Environments { City, Suburb }

public enum AccountingState { Login, Registering }

/// <summary>
/// Members are numbered from 0 upward in this order, so inserting one shifts every value after it.
/// Members that share their wording are told apart by a __2 or __3 ending, since enum member names
/// must be distinct.
/// </summary>
public enum QuestTypes
{
    _20_qerun_pool_darbiar,
    _30_qerun_pool_darbiar,
    _30_qerun_pool_darbiar__2,
    _40_qerun_pool_darbiar,
    _100_qerun_pool_darbiar,
    _500_qerun_pool_darbiar,
    _1000_qerun_pool_darbiar,
    _700_qerun_pool_darbiar,
    _1000_qerun_pool_darbiar__2,
    _1000_qerun_pool_darbiar__3,
    _1200_qerun_pool_darbiar,
    _1500_qerun_pool_darbiar,
    _1500_qerun_pool_darbiar__2,
    _1800_qerun_pool_darbiar,
    _500_metr_boro,
    _1000_metr_boro,
    _200_metr_dar_yek_dast_boro,
    _1100_metr_boro,
    _300_metr_dar_yek_dast_boro,
    _500_metr_dar_yek_dast_boro,
    _1500_metr_boro,
    _3000_metr_boro,
    _4000_metr_boro,
    _1500_metr_dar_yek_dast_boro,
    _1000_metr_bedune_bugh_zadan_boro,
    _500_metr_bedune_tormoz_boro,
    _5000_metr_boro,
    _6000_metr_boro,
    _1500_metr_dar_yek_dast_boro__2,
    _7000_metr_boro,
    _500_metr_bedune_gaz_dadan_dar_yek_dast_boro,
    _500_metr_bedune_gaz_dadan_dar_yek_dast_boro__2,
    _2000_metr_bedune_savar_kardan_mosafer_boro,
    _1600_metr_dar_yek_dast_boro,
    _8000_metr_boro,
    _700_metr_bedune_tormoz_boro,
    _500_metr_bedune_tormoz_dar_yek_dast_boro,
    _1500_metr_bedune_mosafer_zadan_boro,
    _10000_metr_boro,
    _11000_metr_boro,
    _3000_metr_bedune_bugh_zadan_boro,
    _10_metr_khate_tormoz_bendaz,
    _15_metr_khate_tormoz_bendaz,
    _10_metr_dar_yek_dast_khate_tormoz_bendaz,
    _15_metr_dar_yek_dast_khate_tormoz_bendaz,
    _15_metr_dar_yek_dast_khate_tormoz_bendaz__2,
    _15_metr_dar_yek_dast_khate_tormoz_bendaz__3,
    _20_metr_dar_yek_dast_khate_tormoz_bendaz,
    _300_metr_khate_tormoz_bendaz,
    _20_metr_dar_yek_dast_khate_tormoz_bendaz__2,
    _50_metr_dar_yek_dast_khate_tormoz_bendaz,
    _30_metr_dar_yek_dast_khate_tormoz_bendaz,
    _25_metr_dar_yek_dast_khate_tormoz_bendaz,
    _2_mosafer_dar_yek_dast_savar_kon,
    _3_mosafer_dar_yek_dast_savar_kon,
    _3_mosafer_dar_yek_dast_savar_kon__2,
    _4_mosafer_dar_yek_dast_savar_kon,
    _3_mosafer_dar_mahdude_sabz_piade_kon,
    _1_mosafer_dar_mahdude_qermez_piade_kon,
    _5_mosafer_dar_mahdude_qermez_piade_kon,
    _5_mosafer_dar_mahdude_qermez_piade_kon__2,
    _1_mosafer_be_maqsad_beresun,
    _2_mosafer_be_maqsad_beresun,
    _3_mosafer_be_maqsad_beresun,
    _4_mosafer_be_maqsad_beresun,
    _5_mosafer_be_maqsad_beresun,
    _5_mosafer_be_maqsad_beresun__2,
    _5_mosafer_be_maqsad_beresun__3,
    _7_mosafer_be_maqsad_beresun,
    _6_mosafer_be_maqsad_beresun,
    _8_mosafer_be_maqsad_beresun,
    _7_mosafer_be_maqsad_beresun__2,
    _8_mosafer_be_maqsad_beresun__2,
    _8_mosafer_be_maqsad_beresun__3,
    _9_mosafer_be_maqsad_beresun,
    _9_mosafer_be_maqsad_beresun__2,
    _10_mosafer_be_maqsad_beresun,
    _2_mosafer_dar_mahdude_zard_piade_kon,
    _3_mosafer_dar_mahdude_zard_piade_kon,
    _3_mosafer_be_maqsad_naresun,
    _5_mosafer_be_maqsad_naresun,
    _5_mosafer_be_maqsad_naresun__2,
    _3_bar_az_atashneshani_jakhali_bede,
    _3_bar_az_atashneshani_jakhali_bede__2,
    _3_bar_az_atashneshani_jakhali_bede__3,
    _5_bar_az_atashneshani_jakhali_bede,
    _1_bar_tasadof_kon,
    _2_bar_tasadof_kon,
    _1_bar_tasadof_kon__2,
    _2_bar_tasadof_kon__2,
    _2_bar_tasadof_kon__3,
    _500_metr_boro_baed_tasadof_kon,
    _1000_metr_boro_baed_tasadof_kon,
    _2_bar_tasadof_kon_k_moqaser_nabashi,
    _500_metr_boro_baed_bezan_be_atashneshani,
    _500_metr_boro_baed_bezan_be_atashneshani__2,
    _1_bar_bokhor_be_atashneshani,
    _3_bar_bokhor_be_atashneshani,
    _3_bar_bokhor_be_atashneshani__2,
    _3_bar_bokhor_be_atashneshani__3,
    _1_bar_mashineto_oraq_kon,
    _1_bar_poshte_cheraq_qrmez_tavaqof_kon,
    _3_bar_poshte_cheraq_qrmez_tavaqof_kon,
    _3_bar_poshte_cheraq_qrmez_tavaqof_kon__2,
    _1_bar_moqabele_soratgir_tormoz_kon,
    _5_bar_moqabele_soratgir_tormoz_kon,
    _3_bar_joloye_khate_aber_paide_tormoz_kon,
    _5_bar_joloye_khate_aber_paide_tormoz_kon,
    _3_bar_joloye_khate_aber_paide_tormoz_kon__2,
    _8_bar_joloye_khate_aber_paide_tormoz_kon,
    _10_bar_joloye_khate_aber_paide_tormoz_kon,
    _5_bar_bughe_mamnue_bezan,
    _1_bar_jarime_sho,
    _1_bar_az_daste_polis_farar_kon,
    _3_bar_az_daste_polis_farar_kon,
    _3_bar_tavaqofe_mamnue_bokon,
    _5_bar_tavaqofe_mamnue_bokon,
    _6_bar_tavaqofe_mamnue_bokon,
    _3_bar_bioft_tu_chale,
    _5_bar_bioft_tu_chale,
    _6_bar_bioft_tu_chale,
    _1_bar_az_ruye_soratgir_ba_gaz_rad_sho,
    _2_bar_az_ruye_soratgir_ba_gaz_rad_sho,
    _2_bar_az_ruye_soratgir_ba_gaz_rad_sho__2,
    _5_bar_ba_gaz_az_ruye_khate_aber_piade_rad_sho,
    _5_bar_ba_gaz_az_ruye_khate_aber_piade_rad_sho__2,
    _3_mosafer_ro_betarsun,
    _5_mosafer_ro_betarsun,
    _4_mosafer_ro_betarsun,
    _3_mosafer_ro_betarsun__2,
    _5_mosafer_ro_betarsun__2,
    _4_mosafer_ro_betarsun__2,
    _5_mosafer_ro_betarsun__3,
    _1_bar_joloye_polis_muie_rad_kon,
    _3_bar_az_chale_muie_rad_kon,
    _5_bar_az_chale_muie_rad_kon,
    _8_bar_az_chale_muie_rad_kon,
    _5_bar_az_chale_muie_rad_kon__2,
    _3_bar_az_mashin_polis_muie_rad_kon,
    _5_bar_az_mashin_polis_muie_rad_kon,
    _2_bar_muie_rad_kon,
    _3_bar_muie_rad_kon,
    _5_bar_muie_rad_kon,
    _6_bar_muie_rad_kon,
    _5_bar_muie_rad_kon__2,
    _8_bar_muie_rad_kon,
    _1_bar_cheraq_qermez_rad_kon,
    _2_bar_cheraq_qermez_rad_kon,
    _5_bar_cheraq_qermez_rad_kon,
    _3_bar_cheraq_sabz_rad_kon,
    _3_bar_bugh_bezan,
    _5_bar_bugh_bezan,
    _5_bar_bugh_bezan_2,
    _3_bar_bughe_mamnue_nazan,
    _3_bar_bughe_mamnue_nazan__2,
    _5_bar_bughe_mamnue_nazan
}

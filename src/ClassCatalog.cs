/*
 * Two enums name the model and view-model kinds, and two static read-only dictionaries map each
 * enum value to a full class name string. MODEL has sixteen members and MODEL_CATALOG sixteen
 * entries; VIEWMODEL has four members and VIEWMODEL_CATALOG four entries, so each member has
 * exactly one entry. The fields are readonly, but the dictionaries they hold can still be changed
 * at run time.
 */
using System.Collections.Generic;

/// <summary>
/// モデルとビューモデルのクラス名の一覧
/// InstanceRequestで要求するクラス名はここから取得する
/// </summary>
public static class ClassCatalog
{
    /// <summary>
    /// モデルの種類
    /// </summary>
    public enum MODEL
    {
        /// <summary>
        /// Members take values from 0 upward in declaration order, and none is set explicitly, so
        /// inserting a member renumbers every member after it.
        /// </summary>
        UserData,
        CharacterStatus,
        TitleModel,
        TopModel,
        TrainingSelectModel,
        TrainingModel,
        TrainingHistory,
        EnemyCharacter,
        /// <summary>
        /// The eight members from PushUpSetting to SideElbowBridgeSetting map to classes in the
        /// Whispered.Model.Master.Training namespace.
        /// </summary>
        PushUpSetting,
        SquatSetting,
        RangSetting,
        BackExtensionSetting,
        FrontBridgeSetting,
        SitUpSetting,
        ReversePlanckSetting,
        SideElbowBridgeSetting,
    }

    /// <summary>
    /// ビューモデルの種類
    /// </summary>
    public enum VIEWMODEL
    {
        /// <summary>
        /// A member added without a VIEWMODEL_CATALOG entry makes the dictionary's indexer throw
        /// KeyNotFoundException for it, and the same holds for MODEL and MODEL_CATALOG.
        /// </summary>
        TitleViewModel,
        TopViewModel,
        TrainingSelectViewModel,
        TrainingViewModel,
    }

    /// <summary>
    /// モデルのクラス名（Type.GetTypeで解決できる完全名）
    /// </summary>
    public static readonly Dictionary<MODEL, string> MODEL_CATALOG = new Dictionary<MODEL, string>
    {
        { MODEL.UserData, "Whispered.Model.UserData" },
        { MODEL.CharacterStatus, "Whispered.Model.User.Player.CharacterStatus" },
        { MODEL.TitleModel, "Whispered.Model.Master.Setting.TitleModel" },
        { MODEL.TopModel, "Whispered.Model.Master.Setting.TopModel" },
        { MODEL.TrainingSelectModel, "Whispered.Model.Master.Setting.TrainingSelectModel" },
        { MODEL.TrainingModel, "Whispered.Model.Master.Setting.TrainingModel" },
        { MODEL.TrainingHistory, "Whispered.Model.User.Training.TrainingHistory" },
        { MODEL.EnemyCharacter, "Whispered.Model.Master.Enemy.EnemyCharacter" },
        { MODEL.PushUpSetting, "Whispered.Model.Master.Training.PushUpSetting" },
        { MODEL.SquatSetting, "Whispered.Model.Master.Training.SquatSetting" },
        { MODEL.RangSetting, "Whispered.Model.Master.Training.RangSetting" },
        { MODEL.BackExtensionSetting, "Whispered.Model.Master.Training.BackExtensionSetting" },
        { MODEL.FrontBridgeSetting, "Whispered.Model.Master.Training.FrontBridgeSetting" },
        { MODEL.SitUpSetting, "Whispered.Model.Master.Training.SitUpSetting" },
        { MODEL.ReversePlanckSetting, "Whispered.Model.Master.Training.ReversePlanckSetting" },
        { MODEL.SideElbowBridgeSetting, "Whispered.Model.Master.Training.SideElbowBridgeSetting" },
    };

    /// <summary>
    /// ビューモデルのクラス名（Type.GetTypeで解決できる完全名）
    /// </summary>
    public static readonly Dictionary<VIEWMODEL, string> VIEWMODEL_CATALOG = new Dictionary<VIEWMODEL, string>
    {
        { VIEWMODEL.TitleViewModel, "Whispered.ViewModel.Title.TitleViewModel" },
        { VIEWMODEL.TopViewModel, "Whispered.ViewModel.Top.TopViewModel" },
        { VIEWMODEL.TrainingSelectViewModel, "Whispered.ViewModel.Training.TrainingSelectViewModel" },
        { VIEWMODEL.TrainingViewModel, "Whispered.ViewModel.Training.TrainingViewModel" },
    };
}

/*
 * Gives every scene bar entry a name in one enum. Members take implicit values counting from zero
 * in declaration order. So None is the default, and inserting a member anywhere but the end
 * renumbers every member after it.
 */
namespace HyperRelational;

internal enum EnumSceneBar{
	None,
	ProjectCreateRem,
	PromptProject,
	PromptProjectRem,
	BurgerMenu,
	tbiAppProps,
	tbiStartUp,
	tbiMenuMan,
	tbiLocale,
	tbiCulture,
	mnuBackGround,
	tbiSharedTable,
	tbiSharedRelation,
	mnuSharedUser,
	mnuSharedGroup,
	tbarSharedAdd,
	tbiDatabaseTable,
	tbarDbColumnFilter,
	tbarDbRowFilter,
	mnuDatabaseConsole,
	tbarDbTableAdd,
	tbarTableRelation,
	tbarFaceMenu,
	tbiTableSchema,
	tbarSchemaDown,
	tbarSchemaUp,
	tbarSchemaApply,
	tbarExportSchema,
	tbarSchemaCalcToData,
	tbarSchemaDistinct,
	tbarCriteriaResult,
	tbarFaceApply,
	tbiTableCurProps,
	tbarTableInitialProps,
	tbarSchemaTableApply,
	tbarImportTable,
	tbarRelationInner,
	tbarRelationLeft,
	tbarRelationRight,
	tbarRelationFull,
	tbarRelationMerge,

	WebAdd,
	WebOptions,
	tbarFaceRefresh,
	tbarStartFace,
	
	tbarGenerateDic,
	tbarExportDic,
	tbarMergeApp,
	
	OnBeforeBrowse,
	DocumentComplete
}

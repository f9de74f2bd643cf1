/*
 * Empty subclass of TranslationInfo, marked obsolete in favour of it.
 */
using System;

[Obsolete("Please, use TranslationInfo instead of UguiTranslationInfo")]
public class UguiTranslationInfo : TranslationInfo { }
